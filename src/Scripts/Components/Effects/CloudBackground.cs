/*
 * Moves a group of clouds from a start position to a menu position and then to a final position,
 * hiding the child renderer objects at Awake and again after leaving. ShowCloudsHandler activates
 * the clouds and starts the move in, and HideCloudsHandler starts the move out.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudBackground : MonoBehaviour
{
	enum Phase { Hidden, MoveToMenu, InMenu, MoveFromMenu };
	
	public float speed;
	public Vector3 startPosition;
	public Vector3 menuPosition;
	public Vector3 finalPosition;
	
	private Phase phase;
	private float moveSmooth = 0.0f;
	private List<GameObject> clouds = new List<GameObject>();
	
	void Awake()
	{
		Renderer [] renderers = this.gameObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer rendererItem in renderers)
		{
			clouds.Add(rendererItem.gameObject);
			rendererItem.gameObject.active = false;
		}
	}
	
	void Update ()
	{
		if(phase == Phase.Hidden) return;

		switch(phase)
		{
		case Phase.MoveToMenu:
			// The lerp factor grows by speed times the fixed time step each frame and is
			// incremented inside the call. At 1 it resets for the next phase.
			transform.localPosition = Vector3.Lerp(startPosition, menuPosition, moveSmooth += speed * Time.fixedDeltaTime);
			if(moveSmooth >= 1.0f) 
			{
				moveSmooth = 0.0f;
				phase = Phase.InMenu;
			}
			break;
		case Phase.MoveFromMenu:
			transform.localPosition = Vector3.Lerp(menuPosition, finalPosition, moveSmooth += speed * Time.fixedDeltaTime);
			if(moveSmooth >= 1.0f) 
			{
				moveSmooth = 0.0f;
				HideClouds();
				phase = Phase.Hidden;
			}
			break;
		}
	}
	
	private void ShowCloudsHandler()
	{
		phase = Phase.MoveToMenu;
		foreach(GameObject cloud in this.clouds)
		{
			cloud.active = true;
		}
	}
	
	private void HideCloudsHandler()
	{
		phase = Phase.MoveFromMenu;
	}
	
	private void HideClouds()
	{
		foreach(GameObject cloud in this.clouds)
		{
			cloud.active = false;
		}
	}
}
