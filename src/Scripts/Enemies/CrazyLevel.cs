/*
 * Only declares private fields for a ball, walls and wall rotations.
 */
using UnityEngine;

public class CrazyLevel : MonoBehaviour {
	GameObject playerBall;
	GameObject[] walls;
	Quaternion[] wallRotations;
}
