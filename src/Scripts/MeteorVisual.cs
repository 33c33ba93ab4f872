/*
 * Moves a yellow meteor in a fixed direction each physics step. Destroys it when it leaves camera
 * view, or after ten seconds if it is not visible then.
 */
using UnityEngine;

public class MeteorVisual : MonoBehaviour
{
	Vector3 direction; 
	float velocity;

    public void Initialize(Vector3 dir, float vel)
	{
		GetComponent<Renderer>().material.color = Color.yellow;
		direction = dir;
		velocity = vel;
        Invoke("CheckIfVisible", 10);
	
	}
		
	void FixedUpdate()
	{
		// Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
		gameObject.transform.Translate(direction*velocity*Time.deltaTime);
	}

    void OnBecameInvisible()
    {
        CancelInvoke("CheckIfVisible");
        Destroy(gameObject);
    }

    void CheckIfVisible()
    {
        if (!gameObject.GetComponent<Renderer>().isVisible)
            Destroy(gameObject);
    }
}
