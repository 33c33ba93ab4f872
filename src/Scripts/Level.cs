using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Starts shrunk to startScale and remembers the authored scale in OriginalScale. It also collects
/// the colliders that SetActiveCollidersEnabled switches as a group.
/// </summary>
public class Level : MonoBehaviour
{
	private List<GameObject> activeColliders;
	private Vector3 originalScale = Vector3.one;

    public Vector3 startScale = new Vector3(0.01f, 0.01f, 0.01f);

    public Vector3 OriginalScale{get {return originalScale;}}
    public Vector3 StartScale{get{ return startScale;}}

    // Use this for initialization
	void Start()
	{
		activeColliders = new List<GameObject>();
		originalScale = transform.localScale;
		this.transform.localScale = startScale;
		
		Collider[] allColliders = gameObject.GetComponentsInChildren<Collider>();
		
		foreach (Collider col in allColliders)
		{
			// A star's collider is replaced by a trigger copy. Other colliders are collected only
			// if they were enabled at start.
			if (col.gameObject.name == "StarVisual(Clone)")
			{
				CreateColliderTrigger(col.gameObject);
			}
			else if (col.enabled == true)
			{
				activeColliders.Add(col.gameObject);
			}
	
		}
		// hack, this should happen only when we want and we are sure the level
		// list is available
		if (GameController.GetLevelList() == null )
			transform.localScale = originalScale;
    }

	public void SetActiveCollidersEnabled(bool enabled)
	{
		foreach (GameObject obj in activeColliders)
		{
			// Entries may have been destroyed since; Unity's null check skips them.
			if (obj)
				obj.collider.enabled = enabled;
		}
	}

	// This method creates a trigger version of the collider needed
    // by StarVisual to capture a goal. Because we have several StarVisuals
    // that needs to to be found within the level, we scan the level for 
    // every StarVisual we find and then add a new trigger collider to 
    // the StarVisual and make the original collider not trigger.
	public void CreateColliderTrigger(GameObject star)
	{
		GameObject obj = new GameObject();
		obj.transform.position = star.transform.position;
		obj.name = "NewCollider";
		
		Transform p = star.transform.parent;
		// Shares the star's parent so it moves and scales with the level as the star does.
		obj.transform.parent = p;
		
		obj.AddComponent<SphereCollider>();

		SphereCollider starCol = obj.GetComponent<SphereCollider>();
		starCol.isTrigger = true;
		// Starts off and is switched on with the other colliders through
		// SetActiveCollidersEnabled.
		starCol.enabled = false;

		SphereCollider col = star.GetComponent<SphereCollider>();
		// The star's collider must be a SphereCollider, or this throws.
		starCol.radius = col.radius;
		obj.transform.localScale = star.transform.localScale;
		
		GameObject.Destroy(star.collider);
		
		activeColliders.Add(obj);
	}

}
