/*
 * Moves the object in a straight line at a random speed between minspeed and maxspeed. Once it is
 * more than maxdistance from its start, it jumps to a random point in the bounds box measured from
 * the start. If a target is set, it then re-aims roughly at the target.
 */
using UnityEngine;
	
public class ShootingStar : MonoBehaviour {

	public float maxdistance;
	public float minspeed;
	public float maxspeed;
	public Vector3 bounds;
	public float randomrirection;
	public Transform target;
	
	private Vector3 initialposition;
	private float trailtime;
	private TrailRenderer trail;
	private Vector3 direction;
	private float randomizedspeed;
		
	void Start () {
		initialposition = transform.position;
		trail = gameObject.GetComponent<TrailRenderer>();
		trailtime = trail.time;
		
		randomizedspeed = minspeed+Random.value*(maxspeed-minspeed);
	
		direction = new Vector3(randomizedspeed,0,0);
		direction.Normalize();
	}
	
	void Update(){
		trail.time = trailtime;
		
		transform.Translate(direction * Time.deltaTime * randomizedspeed);
		
		// A maxdistance of zero turns respawning off.
		if(Vector3.Distance(initialposition,transform.position) > maxdistance && maxdistance != 0){
			Vector3 randomposition = new Vector3(Random.value*bounds.x, Random.value*bounds.y, Random.value*bounds.z);
			transform.position = initialposition + randomposition;
			// Setting the trail time to zero drops the old trail so no streak joins the old and
			// new positions, and Update restores the stored time next frame.
			trail.time = 0;
		
			if(target){
				Vector3 betterlookpoint = target.position;
				betterlookpoint += new Vector3(Random.value*randomrirection,Random.value*randomrirection,Random.value*randomrirection);
				direction = betterlookpoint - transform.position;
				// Zeroing y keeps the new heading level.
				direction.y = 0;
				direction.Normalize();
				randomizedspeed = minspeed+Random.value*(maxspeed-minspeed);
			}
		}
	}	
}
