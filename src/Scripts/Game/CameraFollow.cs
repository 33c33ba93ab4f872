/*
 * Each frame eases the camera toward a point at a fixed height, distance units behind the target
 * along z.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	// Public variables
	public Transform target;
	public float distance = 10.0f;
	public float height = 10.0f;
	public float damping = 10.0f;

	// Update is called once per frame
	void Update ()
	{
		Vector3 targetPos = new Vector3(target.transform.position.x, height, target.transform.position.z - distance);
		
		// At 60 fps with damping 10, the factor is about 0.17.
		transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * damping);
		transform.position = Vector3.Slerp(transform.position, targetPos, Time.deltaTime * damping);
	}
}
