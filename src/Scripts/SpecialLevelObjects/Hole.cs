/*
 * Tints its material with wallColor at start and deactivates any Player-tagged object entering its
 * trigger.
 */
using UnityEngine;

public class Hole : MonoBehaviour {

    public Color wallColor;
	
	private void Start ()
	{
        this.renderer.material.color = this.wallColor;
	}

	private void Update ()
	{

	}

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            other.gameObject.active = false;
        }
    }
}
