/*
 * Holds an inspector-set ball color and target velocity, with no behavior.
 */
using UnityEngine;

public class BallTopias : MonoBehaviour {
	// Public variables
	public Color ballColor;
	public float targetVelocity = 10.0f;
}
