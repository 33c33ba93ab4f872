/*
 * Drives a physics ball through a level. Each instance claims a slot in the static balls array,
 * and the one in slot 0 is the main ball: it raises BallHit, advances the shared hit count and
 * runs the finish sequence. FixedUpdate steers the rigidbody's speed toward targetVelocity, which
 * bounces raise and which decays or ramps depending on increasingSpeed. Wall and star hits notify
 * Wall components, bump the SongPlayer counter and play the next song clip through a ring of audio
 * sources. GameController.LevelStart must fire before the ball moves, since it enables position
 * checks and applies the start force.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ball : MonoBehaviour
{
	#region Variables and properties
    /// <summary>
    /// Physics layer numbers. Start moves ground colliders under the Level object to LayerLevel,
    /// and both layers together form layerMask for the downward raycasts.
    /// </summary>
    public static int LayerLevel = 9;
    public static int LayerTarget = 10;

    /// <summary>
    /// Four fixed slots, filled in order by addBall. Slot 0 is the main ball, and freed slots are
    /// set to null rather than compacted.
    /// </summary>
    public static Ball[] balls = new Ball[4];
	/// <summary>
	/// Shared by all balls but only incremented by the main ball. It is compared against
	/// GameRules.hitLimit to fail the goal.
	/// </summary>
	private static int hitCount = 0;

    public GameObject partyHatPrefab;
    public GameObject trophyPrefab;

    /// <summary>
    /// Finish-face materials indexed by star count minus one, so LevelStars must be 1 to 4 when the
    /// finish flight reaches that step.
    /// </summary>
    public Material[] moods = new Material[4];
    public float originalVelocity = 50.0f;
	public float startForce = 400.0f;
	
	public delegate void BallHitDelegate();
	public event BallHitDelegate BallHit;
	
    public bool increasingSpeed = false;
	private int ballID;
	public Color ballColor;
	
    /// <summary>
    /// 0 while playing, 1 while flying to the camera, 2 once parked in front of it. Any nonzero
    /// value skips normal movement.
    /// </summary>
    private int finishStage = 0;
	private Vector3 finishStartPosition;
	private float finishTime = 0.0f;
	/// <summary>
	/// baseVelocity and wallBounceVelocity are used only when increasingSpeed is set. In that mode
	/// targetVelocity becomes their sum.
	/// </summary>
	private float baseVelocity = 0.0f;
	private float wallBounceVelocity = 0.0f;
	private float targetVelocity = 0.0f;
	
	/// <summary>
	/// Starts far away so that the first saved position always passes the minimum-distance check in
	/// saveGoodPosition.
	/// </summary>
	private Vector3 prevSavedPos = new Vector3(10000,10000,10000);
	private float minSavedBallDistSquared = 1.0f;
	/// <summary>
	/// Ring buffer of level-local positions that were over ground. savedPosIndex points at the
	/// newest entry.
	/// </summary>
	private Vector3[] savedBallPos = new Vector3[20];
	
	/// <summary>
	/// Layers 9 and 10 combined: (1&lt;&lt;9)|(1&lt;&lt;10) = 512 + 1024 = 1536.
	/// </summary>
	private int layerMask = ( 1 << LayerLevel) | (1 << LayerTarget);

	public GameObject hitEffect;
	public GameObject explodeEffect;
	
	private float velocityMagnitude;
	
	/// <summary>
	/// Debounce window after a counted hit. Inside it, only target-layer walls can register a hit.
	/// </summary>
	private float ignoreHitTime = 0.1f;
	private float hitEffectInterval = 0.25f;
	
	private int savedPosIndex;
	private Vector3 relativeStartPosition;
	private GameObject levelObj;
	
	private Rigidbody rb;
	private Vector3 startPos;
	private SongPlayer sPlayer;
	private ParticleEmitter effectEmitter;
	private List<Renderer> renderersList = new List<Renderer>();
	private TrailRenderer trail;
	/// <summary>
	/// Static, so the start lengths recorded by the main ball are the base that CutTrail uses for
	/// every ball.
	/// </summary>
	private static float trailStartLength = 0;
	private ParticleEmitter ballParticleEmitter;
	private static float particleMinEnergy = 0;
	private static float particleMaxEnergy = 0;
	
	private float nextHitTime = 0.0f; 
	private float nextTargetHitTime = 0.0f; 
	private float nextHitEffectTime = 0.0f; 
	/// <summary>
	/// Cleared once the ramp-up in FixedUpdate passes originalVelocity. Until then, a stopped ball
	/// is not relaunched.
	/// </summary>
	private bool accelerate = true;
	/// <summary>
	/// Gates both the ramp-up in FixedUpdate and the out-of-bounds checks. Only the reset methods
	/// set it, and DoLevelFinish clears it.
	/// </summary>
	private bool checkBallPosition = false;
	/// <summary>
	/// When this is already set as Start runs, the ball begins at full target speed and keeps its
	/// renderers visible. A meteor deletes a multiball instead of failing the goal.
	/// </summary>
	private bool multiBall = false;

	private GameRules rules;
	public GameObject ballStartTrail;
	
	private int currentAudioSourceIndex = 0;
	private int numAudioSources = 6;
	private GameObject[] audioSources;
	public GameObject ballPrefab;
	
	private float ballCollisionRadius;

	public static int HitCount
	{
		get { return hitCount; }
		set { hitCount = value; }
	}
	#endregion
	
	#region Startup handling
	/// <summary>
	/// Claims an array slot before the component caching at the end, so IsMainBall gives a valid
	/// answer when particle energies are recorded.
	/// </summary>
	void Start()
	{
		audioSources = new GameObject[numAudioSources];
		for(int i=0; i<numAudioSources; i++)
		{
			audioSources[i] = new GameObject("SongPlayerAS"+i);
			audioSources[i].AddComponent("AudioSource");
		}
		
		GameController.LevelStart += this.ResetInLevelStart;
		addBall(this);
		
		baseVelocity = 0.0f;
		targetVelocity = 0;
		if(multiBall)
			targetVelocity = originalVelocity;

		rb = this.gameObject.rigidbody;
		ballCollisionRadius = (collider as SphereCollider).radius;
		
		startPos = this.gameObject.transform.position;
		
		// Ground colliders under the object named Level get LayerLevel, so the out-of-bounds
		// raycasts can hit them.
		levelObj = GameObject.Find("Level");
		if(levelObj)
		{
			bool groundFound = false;
			
			Collider[] colliders = levelObj.GetComponentsInChildren<Collider>();
			foreach(Collider c in colliders)
			{
				if(c.gameObject.tag == "ground")
				{
					c.gameObject.layer = LayerLevel;
					groundFound = true;
				}
			}
			
			if(!groundFound)
			{
				Debug.LogError("GROUND TAG NOT FOUND! Ball will go through walls, which is bad! Fix immediately or else...");
			}
		}
		else
		{
			Debug.LogError("No levelobject found for ball!");
		}
		
		// Fallback position in level-local space. getGoodPosition returns it when no cached
		// position is over ground.
		relativeStartPosition = levelObj.transform.InverseTransformPoint(transform.position);
		
		LevelList levelList = GameController.GetLevelList();
		// The main ball's enabled renderers are hidden and remembered, so EnableRenderers can show
		// them later. Multiballs stay visible.
		if(levelList!=null && ! multiBall)
		{
			Renderer [] renderers = this.gameObject.GetComponentsInChildren<Renderer>();
			foreach(Renderer rendererItem in renderers)
			{
				if(rendererItem.enabled)
				{
					renderersList.Add(rendererItem); 
					rendererItem.enabled = false;
				}
			}
		}

		if(levelList)
		{
			sPlayer = levelList.GetComponent<SongPlayer>();
  		} else {
			Debug.LogError("Could not load SongPlayer from LevelList.");
  		}
		
		// Swaps the prefab reference for a spawned instance parented at the ball's centre. Later
		// hit effects reuse that child.
		hitEffect = Instantiate(hitEffect) as GameObject;
		if(hitEffect)
		{
			hitEffect.transform.parent = this.gameObject.transform;
			hitEffect.transform.localPosition = Vector3.zero;
			effectEmitter = hitEffect.GetComponent<ParticleEmitter>();	
		}
		
		trail = this.gameObject.GetComponent<TrailRenderer>();
		if(trail)
		{
			trailStartLength = trail.time;
		}
		
		Transform ballTransform = this.gameObject.transform.Find("Ball");
		if(ballTransform)
		{
			ballParticleEmitter = ballTransform.gameObject.GetComponent<ParticleEmitter>();
			// Only the main ball writes the static energies, so they hold slot 0's starting
			// values.
			if(IsMainBall())
			{
				if(ballParticleEmitter)
				{
					particleMinEnergy = ballParticleEmitter.minEnergy;
					particleMaxEnergy = ballParticleEmitter.maxEnergy;
				}
			}
		}
	}
	
	/// <summary>
	/// Unsubscribes from the static LevelStart event so a destroyed ball is not called on the next
	/// level start, then removes its pooled audio objects.
	/// </summary>
	void OnDestroy()
	{
		GameController.LevelStart -= this.ResetInLevelStart;
		if(audioSources != null)
		{
			foreach(GameObject source in audioSources)
			{
				Destroy(source);
			}
		}
	}
	#endregion

    #region Movement
	/// <summary>
	/// Pushes the speed up toward targetVelocity along the current direction and never slows the
	/// ball directly. For example, with originalVelocity 50 in default mode, the target climbs 50
	/// per second until it passes 50. After that, anything above 50 loses 1% per step, and the
	/// target is capped at 100.
	/// </summary>
	void FixedUpdate() 
    {
		if(finishStage > 0)
		{
			if(finishStage == 1)
			{
				FlyingToFinishPosition();	
			}
			return;
		}
		
		if(increasingSpeed==false)
		{
			if(accelerate && checkBallPosition)
			{
				targetVelocity += originalVelocity * Time.deltaTime;
				if(targetVelocity > originalVelocity) accelerate = false;
			}
			if(targetVelocity > originalVelocity)
			{
				targetVelocity *= .99f;
			}
			targetVelocity = Mathf.Clamp(targetVelocity, 0, originalVelocity * 2);
		} else {
			if(accelerate && checkBallPosition)
			{
				baseVelocity += originalVelocity * Time.deltaTime;
				if(baseVelocity > originalVelocity) accelerate = false;
			}
			// The bounce bonus decays 10% per step while the base grows 0.11% per step. Their sum
			// is capped at 2.75 times originalVelocity.
			wallBounceVelocity *= 0.9f;
			baseVelocity *= 1.0011f;
			targetVelocity = Mathf.Clamp(baseVelocity + wallBounceVelocity, 0, originalVelocity * 2.75f);
		}

		Vector3 curVel = rb.velocity;
		velocityMagnitude = curVel.magnitude;

		// Adds twice the shortfall, so a speed of 30 with a target of 50 becomes 30 + 40 = 70. A
		// near-zero velocity is skipped because it has no usable direction.
		if(velocityMagnitude > 0.001f && velocityMagnitude < targetVelocity)
		{
			rb.velocity = curVel + curVel.normalized * (targetVelocity - velocityMagnitude) * 2;
		}
		// A ball that has come to rest after the ramp-up is relaunched along its forward axis at
		// twice originalVelocity.
		if(velocityMagnitude <= 0.001f && targetVelocity != 0.0f && !accelerate)
		{
			rb.velocity = transform.forward
				* originalVelocity * 2; 
		}
	}
	
	/// <summary>
	/// Time.time minus finishTime is the lerp factor, so the flight to a camera-space offset takes
	/// one second. After that, the ball snaps to the target, loses its trail and particle energy,
	/// and is parented to a new camera-aligned object. The star count then picks its material and
	/// animation.
	/// </summary>
	void FlyingToFinishPosition()
	{
		Vector3 center = Camera.main.transform.position;
		Vector3 offset = new Vector3(-1.4f,0.0f, 3.0f);
		Vector3 targetPosition = center + Camera.main.transform.TransformDirection(offset);
		float timeDifference = Time.time - finishTime;

		transform.position = Vector3.Lerp(finishStartPosition, targetPosition, timeDifference);
		if(timeDifference >= 1.0f)
		{
			TrailRenderer t1 = this.gameObject.GetComponent<TrailRenderer>();
			// Clearing the cached field keeps CutTrail away from the destroyed component.
			if(trail)
			{
				trail = null;
				Destroy(t1);
			}
			
			if(ballParticleEmitter)
			{
				ballParticleEmitter.minEnergy = 0;
				ballParticleEmitter.maxEnergy = 0;
			}
			transform.position = targetPosition;
			GameObject parentObj = new GameObject("BallParent");
			parentObj.transform.position = targetPosition;
			parentObj.transform.rotation = Camera.main.transform.rotation;
			transform.parent = parentObj.transform;
			transform.localRotation = Quaternion.identity;
			finishStage = 2;
			
			GameRules rules = GameController.GetGameRules();
			if(rules)
			{
				MeshRenderer ballPlane = gameObject.GetComponentInChildren<MeshRenderer>();
				if(ballPlane)
				{
					ballPlane.material = moods[rules.LevelStars-1];
				}
				
                // One star plays the look-down animation. Four stars add a party hat and pick one
                // of two animations at even odds. Any other count plays idle.
                switch (rules.LevelStars)
                {
                    case 1:
                        animation.Play("ball_lookdown");
                        break;
                    case 4:
                        if (partyHatPrefab)
                        {
		                    GameObject hat = Instantiate(partyHatPrefab, transform.position, parentObj.transform.rotation) as GameObject;
		                    hat.transform.parent = transform;
		                    hat.transform.localPosition = new Vector3(0.06962772f, 0.1677995f, -0.03291633f);
		                    hat.transform.localEulerAngles = new Vector3(295.7122f, 109.7654f, 254.7750f);
                        }
                        if (Random.Range(0.0f, 1.0f) < 0.5f)
                            animation.Play("ball_bouncing");
                        else
                            animation.Play("ball_leftright");
                        break;
                    default:
                        animation.Play("ball_idle");
                        break;
                }

				if(rules.newRecord && trophyPrefab)
				{
				}
			} else {
				Debug.LogError("No game rules found!");
			}
		}
	}
	#endregion
	
	#region Collisions handling
	/// <summary>
	/// Inside the debounce window, only target-layer walls can register, with their own short
	/// window and only while under the hit limit. Outside it, the main ball raises BallHit and
	/// counts the hit, any Wall is hit, the limit is checked, a song sound plays and the hit effect
	/// appears at the first contact.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		if(Time.time < nextHitTime)
		{
			if(collision.gameObject.layer == LayerTarget && Time.time > nextTargetHitTime)
			{
				Wall targetWall = collision.gameObject.GetComponent<Wall>();
				// With no rules the limit is -99, so a non-negative hitCount blocks this path.
				if(targetWall && hitCount < GetHitLimit())
				{
					targetWall.HitWithBall(this.gameObject);
					startHit();
					nextTargetHitTime = Time.time + ignoreHitTime;
				}
			}
			
			// too soon to do another hit
			return;
		}
		
		if(IsMainBall())
		{
			
			if(BallHit!=null)
			{
				BallHit();
			}
			// Counted before CheckHitLimit below, so reaching the limit fails the goal on this
			// same hit.
			hitCount++;
		}
	
	
		Wall wall = collision.gameObject.GetComponent<Wall>();
		
		if(wall)
		{
			wall.HitWithBall(this.gameObject);
			startHit();
			nextTargetHitTime = Time.time + ignoreHitTime;
		}

		CheckHitLimit();
		
		PlayNextSongSound();

		
		ContactPoint contact = collision.contacts[0];
		PlayHitEffect(contact.point);
		
		// Opens the debounce window that the early branch above checks.
		nextHitTime = Time.time + ignoreHitTime;
	}
	
	/// <summary>
	/// Rotates through the six pooled sources so a new clip plays on a different source from the
	/// one just started. Each call takes the SongPlayer's next sound.
	/// </summary>
	void PlayNextSongSound()
	{
		if(GameController.usePlaySongSounds && sPlayer)
		{
			audioSources[currentAudioSourceIndex].audio.clip = sPlayer.NextSound();
			audioSources[currentAudioSourceIndex].audio.Play();
			currentAudioSourceIndex++;
			if(currentAudioSourceIndex>=audioSources.Length)
			{
				currentAudioSourceIndex = 0;
			}
		}
	}
	
	/// <summary>
	/// Triggers whose parent has a StarVisual count like wall hits, with the same debounce rules as
	/// OnCollisionEnter but without the limit check or the hit effect. A Meteor tag is handled
	/// separately from the star logic.
	/// </summary>
	void OnTriggerEnter (Collider other)
	{
		Transform parent = other.gameObject.transform.parent; 
		
		if(parent != null)
		{
			bool isStar = parent.GetComponent<StarVisual>();
			if(isStar)
			{
				if(Time.time > nextHitTime)
				{
					if(IsMainBall())
					{
						if(BallHit!=null)
						{
							BallHit();
						}
						hitCount++;
					}
				
					Wall wall = parent.gameObject.GetComponentInChildren<Wall>();

					if(wall)
					{
						wall.HitWithBall(this.gameObject);
						startHit();
						nextTargetHitTime = Time.time + ignoreHitTime;
					}
				
					PlayNextSongSound();
	
					nextHitTime = Time.time + ignoreHitTime;
				} else if(other.gameObject.layer == LayerTarget && Time.time > nextTargetHitTime)
				{
					Wall targetWall = parent.gameObject.GetComponentInChildren<Wall>();
					if(targetWall && hitCount < GetHitLimit())
					{
						targetWall.HitWithBall(this.gameObject);
						startHit();
						nextTargetHitTime = Time.time + ignoreHitTime;
					}

				}
			}
		}
		
		
		//Level hurting
		if(other.tag == "Meteor") 
        {
            // A multiball is simply removed, while a meteor hit on the main ball fails the current
            // goal.
            if (multiBall)
            {
                DeleteThisBall();
            }
            else
            {
			    GameRules rules = GameController.GetGameRules();
			    if (rules)
			    {
				    rules.CurrentGoal.SetGoalFailed();
			    }
            }
		}
	}
	
	/// <summary>
	/// Color is a struct, so setting alpha to 0.1 for the faint trail tint leaves the caller's
	/// value unchanged.
	/// </summary>
	public void SetColor(Color newColor)
    {
		this.gameObject.renderer.material.color = newColor;
		TrailRenderer trail = this.gameObject.GetComponent<TrailRenderer>();
		if(trail)
		{
			newColor.a = 0.1f;
			trail.material.SetColor("_TintColor", newColor);
		}
	}
	
	public void SetDefaultColor()
    {
		this.gameObject.renderer.material.color = ballColor;
		TrailRenderer trail = this.gameObject.GetComponent<TrailRenderer>();
		if(trail)
		{
			trail.material.SetColor("_TintColor", new Color(ballColor.r, ballColor.g, ballColor.b, 0.1f));
		}
			
	}
	
	/// <summary>
	/// Each bounce adds speed. In increasing mode the bounce bonus is reset to 0.75 of
	/// originalVelocity. Otherwise the target grows by half while it is below three times
	/// originalVelocity, so 50 becomes 75. FixedUpdate then decays the gain.
	/// </summary>
	void OnCollisionExit(Collision collision)
    {
		if(collision.contacts.Length > 0)
        {
            if (increasingSpeed)
            {
                wallBounceVelocity = originalVelocity * 0.75f;
            }
            else
            {
                if (targetVelocity < originalVelocity * 3)
                    targetVelocity *= 1.5f;
            }
        }
	}
	#endregion
	
	#region Ball Resetting handling
	private void RemoveTrail()
	{
		ballStartTrail.active = false;
	}
	
	/// <summary>
	/// Runs on every LevelStart. The ball returns to its spawn point, its velocity is zeroed and it
	/// is pushed along its local forward axis by startForce. The start trail is hidden one second
	/// later.
	/// </summary>
	private void ResetInLevelStart()
    {
		Invoke("RemoveTrail", 1f);
		rules = GameController.GetGameRules();
		
		this.gameObject.renderer.enabled = true;
        checkBallPosition = true;
        this.gameObject.active = true;
		
		this.gameObject.transform.position = startPos;
		
		rb.velocity = Vector3.zero;
		rb.AddRelativeForce(new Vector3(0, 0, startForce));	
		
		// Re-recorded so that the fallback follows the level's current transform.
		relativeStartPosition = levelObj.transform.InverseTransformPoint(transform.position);
	}
	
	/// <summary>
	/// Turns this ball into an extra: it is placed, launched along direction times startForce in
	/// local space, and deleted after duration seconds.
	/// </summary>
	public void ResetMultiBall(Vector3 pos, float duration, Vector3 direction)
	{
		multiBall = true;
        checkBallPosition = true;
        this.gameObject.active = true;
		
		this.gameObject.transform.position = pos;
		
		
		// Fetched here so the call does not depend on Start having cached the rigidbody.
		rb = this.gameObject.rigidbody;
		rb.velocity = Vector3.zero;
		rb.AddRelativeForce(direction * startForce);
		Invoke("DeleteThisBall", duration);
	}
	
	/// <summary>
	/// Multiplies the current target. After duration it resets to originalVelocity, not to the
	/// value it had before the boost.
	/// </summary>
	public void BoostVelocity(float boost, float duration)
	{
		targetVelocity = targetVelocity * boost;
		Invoke("SetNormalVelocity", duration);
	}
	
	private void SetNormalVelocity()
	{
		targetVelocity = originalVelocity;
	}
	
	public void ResetVelocityToOriginal()
	{
		targetVelocity = originalVelocity;
		baseVelocity = originalVelocity;		
	}
	#endregion

    #region Out of bounds handling
	/// <summary>
	/// Casts a ray 100 units straight down against both layers. Hitting a target-layer collider, or
	/// nothing at all, moves the ball to a cached position. Ground below with no overlap at the
	/// ball's radius is cached as good.
	/// </summary>
	private void checkBallPositionAgainstLevelShape()
    {
		if(checkBallPosition)
        {
			RaycastHit hit;
			
		    if(Physics.Raycast(transform.position, Vector3.down, out hit, 100, layerMask))
			{
				if(hit.collider.gameObject.layer == LayerTarget)
				{
					transform.position = getGoodPosition();
				} else if(!Physics.CheckSphere(transform.position, ballCollisionRadius, layerMask))
				{
					saveGoodPosition(transform.position);
				}
				
			} else {
				transform.position = getGoodPosition();
			}
		}
	}
	
	/// <summary>
	/// Stored in level-local space so entries stay valid if the level object moves. A point less
	/// than 1 unit (squared distance 1) from the last saved one is skipped.
	/// </summary>
	private void saveGoodPosition(Vector3 ballPos)
    {
		Vector3 transformedPos = levelObj.transform.InverseTransformPoint(ballPos);
		if(this.minSavedBallDistSquared > 0)
        {
			if((transformedPos - prevSavedPos).sqrMagnitude < minSavedBallDistSquared) return;
		}
		
		prevSavedPos = transformedPos;
		savedPosIndex++;
		if(savedPosIndex >= savedBallPos.Length)
        {
			savedPosIndex = 0;
		}
		savedBallPos[savedPosIndex] = transformedPos;
	}
	
	//Get a good position from the cache
	private Vector3 getGoodPosition()
    {
		// Starts one past the newest entry and steps backward through all 20 slots, returning the
		// first whose downward ray hits ground. Slots never written hold Vector3.zero and are
		// tested like any other.
		int savedPos = savedPosIndex+1;
		Vector3 savedPosition; 
		for(int i=0; i<savedBallPos.Length; i++)
        {
			//try to get a good position from the cache
			savedPos--;
			if(savedPos < 0)
            {
				savedPos = savedBallPos.Length-1;
			}
			savedPosition = levelObj.transform.TransformPoint(savedBallPos[savedPos]);
			
			RaycastHit hit;
		    if(Physics.Raycast(savedPosition, Vector3.down, out hit, 100, layerMask))
			{
				if(hit.collider.gameObject.layer == LayerLevel)
				{
					return savedPosition;
				}
			}
		}
		
		
		//else - fresh start, no good position saved yet - get absolute start position
		return levelObj.transform.TransformPoint(relativeStartPosition);
	}
	#endregion
	
	/// <summary>
	/// Destroys every registered ball, optionally spawning its explosion effect at the ball's pose,
	/// and clears every slot.
	/// </summary>
	public static void destroyBalls(bool useExploEffect) 
	{
		for(int i=0; i<balls.Length; i++)
		{
			if(balls[i] != null)
			{
				GameObject ballObj = balls[i].gameObject;
				if(useExploEffect)
				{
		            Instantiate(balls[i].explodeEffect, balls[i].transform.position, balls[i].transform.rotation);
				}
				
				Destroy(ballObj);
				Destroy(balls[i]);
				balls[i] = null;
			}
		}
	}
	
	/// <summary>
	/// Keeps only the main ball, which starts its finish flight. Every other ball is destroyed and
	/// its slot cleared.
	/// </summary>
	public static void ActivateBallFinish()
    {
		for(int i=0; i<balls.Length; i++)
		{
			if(balls[i] != null)
			{
				GameObject ballObj = balls[i].gameObject;
				if(ballObj.GetComponent<Ball>().IsMainBall())
				{
					ballObj.GetComponent<Ball>().DoLevelFinish();
				} else
				{
					Destroy(ballObj);
					Destroy(balls[i]);
					balls[i] = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Zeroing originalVelocity and startForce stops FixedUpdate and later resets from accelerating
	/// the ball. The collider is disabled and the ball shrinks to a quarter size before stage 1
	/// hands control to FlyingToFinishPosition.
	/// </summary>
	public void DoLevelFinish()
	{
        checkBallPosition = false;
        targetVelocity = 0.0f;
        originalVelocity = 0.0f;
        startForce = 0.0f;

		collider.enabled = false;
		if(rigidbody)
		{
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.angularDrag = 0;
		}
		finishStartPosition = this.transform.position;
		this.transform.rotation = Quaternion.identity;
		this.transform.localScale *= 0.25f;
		finishTime = Time.time;
		finishStage = 1;
	}
	
	#region Status utility functions

	/// <summary>
	/// Runs the out-of-bounds check for each registered ball. A ball is left alone until a reset
	/// has enabled checking.
	/// </summary>
	public static void verifyBallPositions() 
    {
		for(int i=0; i<balls.Length; i++)
		{
			if(balls[i] != null)
			{
				balls[i].checkBallPositionAgainstLevelShape();	
			} else 
			{
				continue; //a deleted multiball leaves its slot empty while later slots still hold balls
			}
		}
	}
	
	public static void SetBallCollisions(bool newValue)
    {
		for(int i=0; i<balls.Length; i++)
		{
			if(balls[i] != null)
			{
				balls[i].collider.enabled=newValue;
			} else 
			{
				continue; //a deleted multiball leaves its slot empty while later slots still hold balls
			}
		}	
	}
	
	/// <summary>
	/// The first free slot wins. Because balls register in Start, the first ball to start becomes
	/// the main ball.
	/// </summary>
	private void addBall(Ball ball)
	{
		for(int i=0; i<balls.Length; i++)
		{
			if(balls[i] == null)
			{
				ballID = i;
				balls[i] = ball;
				return;
			}
		}
		Debug.LogError("Ball array was full, unable to add new ball"); //should not be reached
	}
	
	private void PlayHitEffect()
    {
		PlayHitEffect(this.transform.position);	
	}
	
	/// <summary>
	/// Limited to one burst per 0.25 seconds. The emitter moves to the hit point, emits over a
	/// simulated 0.1-second step, then stops.
	/// </summary>
	private void PlayHitEffect(Vector3 position)
	{
		if(Time.time < nextHitEffectTime) return;
		nextHitEffectTime = Time.time + hitEffectInterval;
		
		if(effectEmitter)
        {
			effectEmitter.transform.position = position;
			effectEmitter.emit = true;
			effectEmitter.Simulate(0.1f);
			effectEmitter.emit = false;
		}
	}
	
	private void StopHitEffect()
    {
		if(effectEmitter)
        {
			effectEmitter.emit = false;
		}
	}
	
	public void startHit()
	{
		if(sPlayer)
			sPlayer.startCount+=1;
	}

	private void DeleteThisBall()
    {
		// Cancels any pending timed deletion so that a meteor-triggered delete does not run a
		// second time.
		this.CancelInvoke("DeleteThisBall");
		balls[ballID] = null;
		Destroy(balls[ballID]);
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// -99 means no rules are loaded. Otherwise, reaching the limit fails the current goal, and so
	/// does every later hit.
	/// </summary>
	private void CheckHitLimit()
    {
		int hitLimit = GetHitLimit();
		if(hitLimit != -99) 
		{
			if(hitCount >= hitLimit)
			{
				if(rules)
				{
					BaseGoal currentGoal = rules.CurrentGoal;
					if(currentGoal)
					{
						currentGoal.SetGoalFailed();
					}
				}
			}
		}
	}
	
	private void CutTrail()
    {
		int hitLimit = GetHitLimit();
		if(hitLimit != -99)
		{
			if(trail)
			{
				// Each call removes 1/hitLimit of the start values, so after hitLimit calls they
				// reach zero. For example, a 2-second trail with a limit of 10 loses 0.2 per call.
				float trailCutPerHit = trailStartLength/hitLimit;
				if(trailCutPerHit < 0) trailCutPerHit = 0;
				trail.time -= trailCutPerHit;
			}
			if(ballParticleEmitter)
			{
				float minEnergyCutPerHit = particleMinEnergy/hitLimit;
				float maxEnergyCutPerHit = particleMaxEnergy/hitLimit;
				if(minEnergyCutPerHit < 0) minEnergyCutPerHit = 0;
				if(maxEnergyCutPerHit < 0) maxEnergyCutPerHit = 0;
				ballParticleEmitter.minEnergy -= minEnergyCutPerHit;
				ballParticleEmitter.maxEnergy -= maxEnergyCutPerHit;
			}
		}		
	}
	
	public bool IsMainBall()
	{
		return this == balls[0];
	}
	
	/// <summary>
	/// Shows the renderers that Start hid, along with the start trail.
	/// </summary>
	public void EnableRenderers()
	{
		ballStartTrail.active = true;
		foreach(Renderer rendererItem in renderersList)
		{
			rendererItem.enabled = true;
		}
	}
	
	/// <summary>
	/// -99 stands for no rules loaded. Callers check for it before treating the value as a limit.
	/// </summary>
	private int GetHitLimit()
	{
		if(rules)
		{
			return rules.hitLimit;
		}
		return -99;
	}
	#endregion
}
