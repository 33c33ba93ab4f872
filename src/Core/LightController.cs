/*
 * Dims the directional light and shrinks a point light and a light plane on the ball each time the
 * ball hits a wall, and brightens them again when a target is hit. Start adds the point light to
 * the ball and instantiates the plane as its child. It also subscribes to the ball's BallHit event
 * and to the TargetHit and LevelEnded events of GameRules. The handlers only set target values
 * (newDirectionalIntensity, newPointRange, newPlaneScale); Update eases the actual values toward
 * them. LevelEnded restores full directional brightness and hides the plane.
 */
using UnityEngine;

public class LightController : MonoBehaviour {

	/// <summary>
	/// When a target is hit, the point light's range jumps to this value if it is currently below
	/// it.
	/// </summary>
	public float pointRangeAmount = 70.0f;
	public GameObject levelGeometry;
	
	Light directional;
	GameObject ballObj;
	Light ballPointLight;
	GameRules gameRules;
	
	float directionalOriginalIntensity = 0.0f;
	
	float newDirectionalIntensity = 0.0f;
	float newPointRange = 0.0f;
	
	/// <summary>
	/// Lerp factors that grow by deltaTime times a speed each frame, so easing speeds up and lands
	/// exactly on the target once the factor reaches 1; they are reset to zero on arrival.
	/// </summary>
	float dirLightSmoother = 0.0f;
	float pointLightSmoother = 0.0f;
	
	/// <summary>
	/// Fraction of the allowed hits that one hit represents, 1 / hitLimit.
	/// </summary>
	float hitPercent = 0.0f;
	/// <summary>
	/// Intensity removed per wall hit, sized so that half of hitLimit hits would take the light
	/// from its original value to zero, before the dirMinIntensity floor.
	/// </summary>
	float dirLightDecrease = 0.0f;
	
	float dirFadeSpeed = 0.5f;
	float pointFadeSpeed = 1.5f;
	float dirIncreaseAmount = 0.15f;
	float dirMinIntensity = 0.05f;
	
	float maxPointRange = 90.0f;
	
	
	public GameObject lightPlane;
	Vector3 newPlaneScale = Vector3.zero;
	Quaternion planeOriginalRotation;
	float planeIncreacePercent = 40.0f;
	float maxScaleAmount = 140.0f;
	float scaleSmoother = 0.0f;
	/// <summary>
	/// Scale given to the plane when a target is hit while the plane is at its resting 1,1,1 scale.
	/// </summary>
	Vector3 planeLightSize = new Vector3(100, 100, 100);
    // Use this for initialization
    void Start()
    {
        newPlaneScale = new Vector3(1, 1, 1);
        // Update reapplies this prefab rotation every frame, so the plane keeps a fixed world
        // rotation while the ball turns; the Euler(270,0,0) passed to Instantiate lasts only until
        // then.
        planeOriginalRotation = lightPlane.transform.rotation;

        directional = gameObject.GetComponent<Light>();
        directional.renderMode = LightRenderMode.ForceVertex;
        newDirectionalIntensity = directional.intensity;
        directionalOriginalIntensity = directional.intensity;

        ballObj = GameController.getBall();
        if (ballObj)
        {
            // The field is overwritten with the instance, so later code works on the ball's copy
            // and not on the prefab.
            lightPlane = Instantiate(lightPlane, Vector3.zero, Quaternion.Euler(270, 0, 0)) as GameObject;
            lightPlane.transform.parent = ballObj.transform;
            lightPlane.transform.localPosition = new Vector3(0, -1, 0);
            lightPlane.transform.localScale = new Vector3(1, 1, 1);

            ballPointLight = ballObj.AddComponent<Light>();
            ballPointLight.type = LightType.Point;
            ballPointLight.intensity = 8;
            ballPointLight.renderMode = LightRenderMode.ForceVertex;
            // The point light affects only the level layer, which the level geometry is moved to
            // below.
            ballPointLight.cullingMask = 1 << Ball.LayerLevel;

            newPointRange = ballPointLight.range;

            Ball ball = ballObj.GetComponent<Ball>();
            if (ball)
            {
                ball.BallHit += BallHitWall;
            }
        }


        //Initialize level geometry
        if (levelGeometry)
        {
            levelGeometry.layer = Ball.LayerLevel;
            Material[] mats = levelGeometry.renderer.materials;

            for (int i = 0; i < mats.Length; ++i)
            {
                // Only materials whose name starts with "walls" get the built-in Diffuse shader.
                if (mats[i].name.StartsWith("walls"))
                {
                    mats[i].shader = Shader.Find("Diffuse");
                }
            }
        }


        gameRules = Camera.main.GetComponent<GameRules>();
        if (gameRules)
        {
            gameRules.TargetHit += new GameRules.TargetHitDelegate(BallHitTarget);
            hitPercent = (1.0f / gameRules.hitLimit);
            dirLightDecrease = directional.intensity / (gameRules.hitLimit / 2); //Half the hits to reach the minimum brightness
            gameRules.LevelEnded += new GameRules.LevelEndedDelegate(LevelEnded);
        }
        else
        {
            Debug.LogError("GameRules not found");
        }
    }
	
	// Update is called once per frame
	void Update () {
		
		// Lerp with a factor of 1 or more returns the target exactly, so the equality check below
		// can reset the smoother.
		if(directional.intensity != newDirectionalIntensity)
		{
			directional.intensity = Mathf.Lerp(directional.intensity, newDirectionalIntensity, dirLightSmoother +=
												Time.deltaTime * dirFadeSpeed);
		}
		if(directional.intensity == newDirectionalIntensity)
			dirLightSmoother = 0.0f;
		
		if(ballPointLight)
		{
			if(ballPointLight.range != newPointRange)
			{
				ballPointLight.range = Mathf.Lerp(ballPointLight.range, newPointRange, pointLightSmoother +=
													Time.deltaTime * pointFadeSpeed);
			}
			if(ballPointLight.range == newPointRange)
				pointLightSmoother = 0;
				
			if(lightPlane)
			{
				lightPlane.transform.rotation = planeOriginalRotation;
				if(lightPlane.transform.localScale != newPlaneScale)
				{
					lightPlane.transform.localScale = Vector3.Lerp(lightPlane.transform.localScale, newPlaneScale, scaleSmoother +=
													Time.deltaTime * pointFadeSpeed);
				}
				if(lightPlane.transform.localScale == newPlaneScale)
					scaleSmoother = 0;	
			}
		}
	}
	
	void BallHitWall()
	{
		// The decrease is taken from the current actual intensity, not the previous target.
		newDirectionalIntensity = directional.intensity - dirLightDecrease;
		if(newDirectionalIntensity < dirMinIntensity)
			newDirectionalIntensity = dirMinIntensity;
		
		float reduceHitMultiplier = 1.0f;
		// Fraction of hits still allowed: with hitLimit 10, HitCount 6 gives 0.4 and a multiplier
		// of 2, and HitCount 8 gives 0.2 and a multiplier of 2.5.
		float hitCountInv = 1.0f - ((float)Ball.HitCount / (float)gameRules.hitLimit); // 0.0f - 1.0f
		if(hitCountInv <= 0.5f)
		{
			reduceHitMultiplier = 2.0f;	
		}
		if(hitCountInv <= 0.25f)
		{
			reduceHitMultiplier = 2.5f;	
		}
		
		// With hitPercent 0.1 and a multiplier of 2, the range target is multiplied by 0.8.
		newPointRange *= (1.0f - hitPercent * reduceHitMultiplier);
		
		if(newPointRange < 0)
			newPointRange = 0;
		
		if(lightPlane && lightPlane.renderer.enabled)
		{
			newPlaneScale.x *= (1.0f - hitPercent * reduceHitMultiplier);
			newPlaneScale.y *= (1.0f - hitPercent * reduceHitMultiplier);
			newPlaneScale = new Vector3(newPlaneScale.x, newPlaneScale.y, 1.0f);
			
			// Small planes snap back to the resting 1,1,1 scale, which BallHitTarget checks for
			// before jumping to planeLightSize.
			if(newPlaneScale.x <= 1.0f)
			{
				newPlaneScale = new Vector3(1, 1, 1);		
			}
		}
	}
	
	void BallHitTarget(Wall target)
	{
		// With hitPercent 0.1, a target hit above pointRangeAmount adds 9 to the range, up to
		// maxPointRange.
		if(ballPointLight.range < pointRangeAmount)
			newPointRange = pointRangeAmount;
		else
		{
			newPointRange += ((1.0f - hitPercent) * 10.0f);
		}
		
		if(newPointRange > maxPointRange)
			newPointRange = maxPointRange;
		
		if(lightPlane)
		{
			// The actual scale is compared, not the target, so a plane still shrinking toward rest
			// grows from its current target instead.
			if(lightPlane.transform.localScale == new Vector3(1, 1, 1))
			{
				newPlaneScale = planeLightSize;
			}
			else
			{
				// With hitPercent 0.1, each axis grows by 36, capped at maxScaleAmount on both
				// axes.
				newPlaneScale.x += ((1.0f - hitPercent) * planeIncreacePercent);
				newPlaneScale.y += ((1.0f - hitPercent) * planeIncreacePercent);
				newPlaneScale = new Vector3(newPlaneScale.x, newPlaneScale.y, 1.0f);
			}
			
			if(newPlaneScale.x > maxScaleAmount)
				newPlaneScale = new Vector3(maxScaleAmount, maxScaleAmount, 1);
		}
		
		// Each target hit restores 15% of the original intensity, never going above the original.
		newDirectionalIntensity += directionalOriginalIntensity * dirIncreaseAmount;
		if(newDirectionalIntensity > directionalOriginalIntensity)
		{
			newDirectionalIntensity = directionalOriginalIntensity;
		}
	}
	
	void LevelEnded(bool failed)
	{
		newDirectionalIntensity = directionalOriginalIntensity;
			
		// With the renderer disabled, BallHitWall no longer shrinks the plane target.
		lightPlane.renderer.enabled = false;
	}
}
