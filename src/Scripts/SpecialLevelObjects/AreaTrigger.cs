/*
 * Makes its collider a trigger. When the object returned by GameController.getBall enters, it
 * sends BallAreaChange with this object to the main camera.
 */
using UnityEngine;

public class AreaTrigger : MonoBehaviour
{
	public Transform pivot;
	
	void Start()
	{
		this.collider.isTrigger = true;
	}
	
	void OnTriggerEnter (Collider other)
	{
		if(other.gameObject == GameController.getBall())
		{
			Camera.main.SendMessage("BallAreaChange",this.gameObject);	
		}
	}
}
