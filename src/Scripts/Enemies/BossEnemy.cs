/*
 * Holds only inspector settings for a boss: a hit prefab, a speed, a roaming flag and its targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossEnemy : MonoBehaviour 
{
	#region Global vars
	public GameObject hitPrefab;	
	public float originalVelocity = 20.0f;
	public bool roamAround = false;
	public List<GameObject> targets = new List<GameObject>();
	#endregion
}
