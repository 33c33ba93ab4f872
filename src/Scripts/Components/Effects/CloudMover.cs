/*
 * Slides this object from its starting local position toward targetPosition as the lerp factor
 * grows by speed each second. With loop set it snaps back and repeats. Otherwise the factor passes
 * 1 and the clamped lerp holds the object at the target.
 */
using UnityEngine;

public class CloudMover : MonoBehaviour 
{
    public float speed = 0.0f;
    public Vector3 targetPosition;
    public bool loop = false;
    private float moveSmooth = 0.0f;
    private Vector3 startPosition;
	
	void Start()
	{
		startPosition = this.gameObject.transform.localPosition;
	}
	
	void Update () 
	{
		transform.localPosition = Vector3.Lerp(startPosition, targetPosition, moveSmooth += speed * Time.deltaTime);
		if(loop && moveSmooth >= 1.0f)
		{
			Reset();
		}
	}

	public void Reset()
    {
		this.gameObject.transform.localPosition = startPosition;
		moveSmooth = 0.0f;
	}
}
