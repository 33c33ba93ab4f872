/*
 * Spins this object about its local forward axis at speed degrees per second. It also spins each
 * direct child about rotationDirection at speed times ratiodifference.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {

	public float speed;
	public float ratiodifference;
	public Vector3 rotationDirection;
	
	void Start () {
		
		// A zero vector would give no child rotation, so it falls back to forward.
		if(rotationDirection == Vector3.zero){
			rotationDirection = Vector3.forward;
		}else{
			rotationDirection.Normalize();
		}
	}
	
	void Update () {
		
		transform.Rotate(Vector3.forward * Time.deltaTime * speed);
		
		float interstepspeed = speed*ratiodifference;
		
		foreach(Transform child in transform){
			child.Rotate(rotationDirection * Time.deltaTime * speed * ratiodifference);
			interstepspeed -= ratiodifference;
		}
		
	}
}
