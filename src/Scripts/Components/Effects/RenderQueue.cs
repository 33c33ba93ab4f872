/*
 * Draws this object's particle material one render-queue step below its parent trail's material
 * when renderoverparent is set, otherwise one step above.
 */
using UnityEngine;

public class RenderQueue : MonoBehaviour {
    public bool renderoverparent = false;
	// Use this for initialization
	void Start () {
        Material othermat = ((ParticleRenderer)GetComponent("ParticleRenderer")).material;
        Material parentsmat = ((TrailRenderer)transform.parent.GetComponent("TrailRenderer")).material;
        if (renderoverparent)
            othermat.renderQueue = parentsmat.renderQueue - 1;
        else
            othermat.renderQueue = parentsmat.renderQueue + 1;
	}
	
}
