/*
 * Rotates this object about its local x axis each frame while pinning every child's world rotation
 * to the object's starting rotation.
 */
using UnityEngine;

public class Satellite : MonoBehaviour {
	
	public float speed;
	
	private Quaternion initialrotation;
	private Transform satellitechild; 
	
	void Update () {
		
		transform.Rotate(Vector3.right * Time.deltaTime * speed);
		
		foreach(Transform child in transform){
			child.rotation = initialrotation;
		}
	}
	
	void Start () {
		initialrotation = transform.rotation;
	}
}
