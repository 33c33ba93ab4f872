/*
 * Runs a level change as a state machine in Update. It shrinks the current level and ball toward
 * the level's start scale while fading the wormhole in, then destroys most scene objects and loads
 * the next level asynchronously. After that it switches to the new camera and grows the new level
 * back to its original scale while fading the wormhole out. Start records each child renderer's
 * alpha and sets it to zero; the fades move alphas between zero, those recorded values and fadeTo.
 * AsyncLevelLoaded is registered in LoadNewLevel and removed on its first call, and it moves the
 * state to ScaleToNormal. CountDown destroys the wormhole once the first renderer is fully
 * transparent.
 */
using UnityEngine;

public class WormHoleTransition : MonoBehaviour {

	GameObject oldCamera;
	GameObject newCamera;
	LevelList levelList;
	
	Vector3 newCamPos;
	Quaternion newCamRot;
	/// <summary>
	/// One 0..1 factor drives both scale phases and the field-of-view blend; CameraSwitch resets it
	/// so the grow phase starts from zero.
	/// </summary>
	float transitionSmooth = 0;
	
	GameObject level;
	GameObject ball;
	Level levelScript;
	
	Vector3 levelOrigScale = new Vector3(1.0f, 1.0f, 1.0f);
	Vector3 ballOrigScale = new Vector3(1.0f, 1.0f, 1.0f);
	/// <summary>
	/// Start scale is both the shrink target and the grow origin.
	/// </summary>
	Vector3 levelStartScale;
	
	Renderer[] renderers;
	/// <summary>
	/// Alpha recorded in Start for each renderer, at the same index as in renderers.
	/// </summary>
	float[] rendererAlpha;
	
	bool alphaReserDone = false;
	/// <summary>
	/// Stays true when Ready finds no level and skips ScaleToZero; ScaleToNormal then restores the
	/// recorded alphas once, since no fade-in ran.
	/// </summary>
	bool fadeInSkipped = true;
	bool cloudEnabled = false;
	
	/// <summary>
	/// Lower bound for fade-outs; ScaleLevelToNormal sets it to 0 so that CountDown can reach full
	/// transparency.
	/// </summary>
	float fadeTo = 0.6f;
	/// <summary>
	/// Lerp fraction per second: 0.5 gives two seconds per scale phase, and quickReset makes it
	/// 2.0, or half a second.
	/// </summary>
	float scaleSpeed = 0.5f;
	
	public bool quickReset = false;
	
	float newCamFov = 65.0f;
	float oldCamFov = 65.0f;
	
	Camera newCamComponent;
	
	enum TranslationSteps {Ready, ScaleToZero, ChangeLevel, ScaleToNormal, CountDown};
	TranslationSteps steps;

	// Use this for initialization
	void Start () {
		steps = TranslationSteps.Ready;
		
		levelList = GameController.GetLevelList();
		if(levelList == null)
		{
			Debug.LogError("LevelList Missing!");
		}
		
		oldCamera = Camera.main.gameObject;
		if(!oldCamera)
			Debug.LogError("Old camera not found");
		if(oldCamera)
			AlignWormHole(oldCamera);
		
		
		level = GameController.getLevel();
		if(level)
		{
			levelScript = level.GetComponent<Level>();
			if(levelScript)
			{
				levelOrigScale = levelScript.OriginalScale;
				levelStartScale = levelScript.StartScale;
			}
		}
		
		ball = GameObject.Find("Ball");
		if(ball)
		{
			ballOrigScale = ball.transform.localScale;
			if(ball.transform.rigidbody)
			{
				ball.transform.rigidbody.velocity = Vector3.zero;
			}
		}
		
		renderers = gameObject.GetComponentsInChildren<Renderer>();
		rendererAlpha = new float[renderers.Length];
		// Every wormhole renderer starts invisible and fades in during ScaleToZero.
		for(int i = 0; i < renderers.Length; ++i)
		{
			Color col = FetchColor(renderers[i]);
			rendererAlpha[i] = col.a;
			col.a = 0;
			
			PlaceColor(renderers[i], col);
		}
		
		PlayWormholeSound();
	}
	
	void AsyncLevelLoaded(string levelName)
	{
		// Unsubscribing first means the handler runs once for each LoadNewLevel.
		levelList.AsyncLevelLoaded -= AsyncLevelLoaded;	
		level = GameObject.Find("Level");
		ball = GameController.getBall();
		if(level)
		{
			levelScript = level.GetComponent<Level>();
			if(levelScript)
			{
				// Colliders stay off while the level grows and are turned back on when
				// ScaleToNormal reaches the original scale.
				levelScript.SetActiveCollidersEnabled(false);
				levelOrigScale = levelScript.OriginalScale;
				levelStartScale = levelScript.StartScale;		
			}
		}
		if(ball)
		{
			ballOrigScale = ball.transform.localScale;
			
			// The ball starts at the level's start scale so it grows together with the level.
			ball.transform.localScale = levelStartScale;
		}

		
		CameraSwitch();
	
		steps = TranslationSteps.ScaleToNormal;
	}
	
	void DeleteOldLevel()
	{
		steps = TranslationSteps.ChangeLevel;
		
		Destroy(oldCamera.GetComponent<RotationControls>());
		DestroyPreviousLevel();
	}
	
	
	void LoadNewLevel()
	{
		levelList.AsyncLevelLoaded += AsyncLevelLoaded;
		levelList.StartAsyncLoad();
		
		// The old camera still has the MainCamera tag during DestroyPreviousLevel, which keeps it.
		// Renaming it afterwards lets CameraSwitch find the new level's camera by name.
		oldCamera.name = "OldMainCamera";
		oldCamera.tag = "OldMainCamera";
	}
	
	void PlayWormholeSound()
	{
		GameObject audioPlayObject = new GameObject("One shot audio");
		// newCamPos is still zero at Start; with panLevel 0 the sound plays as 2D, so its position
		// does not matter.
		audioPlayObject.transform.position = newCamPos;
		// This tag keeps the sound object out of DestroyPreviousLevel; it destroys itself when the
		// clip ends.
		audioPlayObject.tag = "WormHole";
		AudioSource source = (AudioSource)audioPlayObject.AddComponent(typeof(AudioSource));
		source.panLevel = 0.0f;
		source.clip = audio.clip;
		source.volume = audio.volume;
		source.Play();
		
		Destroy(audioPlayObject, audio.clip.length);
	}
	
	// Update is called once per frame
	void Update () {
		switch(steps)
		{
		case TranslationSteps.Ready:
			
			if(level)
			{
				if(levelScript)
					levelScript.SetActiveCollidersEnabled(false);
				
				// quickReset is read only here, when the shrink starts.
				if(quickReset)
					scaleSpeed *= 4.0f;
				
				steps = TranslationSteps.ScaleToZero;
			}
			else	// Level Was Null, We Try To Load New One
			{
				DeleteOldLevel();
				LoadNewLevel();
			}
			
			break;
		
		case TranslationSteps.ScaleToZero:
			fadeInSkipped = false;
			ScaleLevelToZero();
			// The exact comparison works because Lerp returns the end value once transitionSmooth
			// reaches 1.
			if(level.transform.localScale == levelStartScale)
			{
				DeleteOldLevel();
				LoadNewLevel();
			}
			
			break;
		
		case TranslationSteps.ScaleToNormal:
			if(fadeInSkipped)
				ResetWormHoleAlphas();
			if(level)
			{
				ScaleLevelToNormal();
				if(level.transform.localScale == levelOrigScale)
				{
					if(levelScript)
						levelScript.SetActiveCollidersEnabled(true);
					steps = TranslationSteps.CountDown;	
				}
			}
			else
			{
				steps = TranslationSteps.CountDown;		
			}
			
			break;
		
		case TranslationSteps.CountDown:
			FadeWormHole(false, 1.0f);
			// Only the first renderer is checked to decide when the fade-out is done.
			if(renderers.Length > 0 && FetchColor(renderers[0]).a <= 0.0f)
			{
				DestroyWormHole();
			}
			
			break;
		
		default:
			break;
		}
	}
	
	void ScaleLevelToZero()
	{
		if(level)
		{
			FadeWormHole(true, 1.0f);
			
			level.transform.localScale = Vector3.Lerp(levelOrigScale, levelStartScale, transitionSmooth += Time.deltaTime * scaleSpeed);
			if(ball)
			{
				ball.transform.localScale = Vector3.Lerp(ballOrigScale, levelStartScale, transitionSmooth);
			}
				
		}
	}
	
	void ScaleLevelToNormal()
	{
		// The camera is held at the pose saved in CameraSwitch every frame of the grow phase.
		newCamera.transform.position = newCamPos;
		newCamera.transform.rotation = newCamRot;
		if(level)
		{
			fadeTo = 0.0f;
			FadeWormHole(false, 1.0f);
			
			level.transform.localScale =  Vector3.Lerp(levelStartScale, levelOrigScale, transitionSmooth += Time.deltaTime * scaleSpeed);
			if(ball)
			{
				ball.transform.localScale = Vector3.Lerp(levelStartScale, ballOrigScale, transitionSmooth);
			}
			
		}	
		
		if(newCamFov != oldCamFov)
		{
			// newCamComponent is set only when the two fields of view differ, which this check
			// mirrors.
			newCamComponent.fov = Mathf.Lerp(oldCamFov, newCamFov, transitionSmooth);	
		}
		
		if(!cloudEnabled)
		{
			// The clouds message is sent once per transition.
			newCamera.SendMessage("ShowCloudsHandler", SendMessageOptions.DontRequireReceiver);
			cloudEnabled = true;
		}
	
	}
	
	void CameraSwitch()	
	{
		newCamera = GameObject.Find("MainCamera");
		if(newCamera == null)
		{
			Debug.LogError("Unable to find new MainCamera!");
			
			return;
		}
		
		//Camera backup of goals (wanted camera values)
		Camera camComponent = newCamera.GetComponent<Camera>();
		if(camComponent)
		{
			newCamFov = camComponent.fov;
		}
		
		Camera oldCamComponent = oldCamera.GetComponent<Camera>();
		if(oldCamComponent)
		{
			oldCamFov = oldCamComponent.fov;
		}
		
		
		//Reset old camera values
		if(newCamFov != oldCamFov)
		{
			// The new camera starts at the old field of view and blends to its own value in
			// ScaleLevelToNormal.
			newCamComponent = camComponent;
			camComponent.fov = oldCamFov;
		}
		
		// Detaching first means Destroy(oldCamera) at the end cannot take this object with it if
		// it was a child there.
		gameObject.transform.parent = null;
		//Save new camera pos and rot
		newCamPos = newCamera.transform.position;
		newCamRot = newCamera.transform.rotation;
		
		//Reset the camera
		newCamera.transform.position = oldCamera.transform.position;
		newCamera.transform.rotation = oldCamera.transform.rotation;
		
		gameObject.transform.parent = newCamera.transform;
		
				
		//Enable new camera title current to old
		oldCamera.GetComponent<AudioListener>().enabled = false;
		newCamera.GetComponent<AudioListener>().enabled = true;
		newCamera.camera.enabled = true;
		
		AlignWormHole(newCamera);
		
		
		transitionSmooth = 0;
		Destroy(oldCamera);
	}
	
	void DestroyPreviousLevel()
	{
		// Every GameObject is destroyed except those with the listed tags and the object named
		// LevelList.
		GameObject[] gos = (GameObject[])FindObjectsOfType(typeof(GameObject));
		for(int i = 0; i < gos.Length; i++)
		{
			if(gos[i].tag != "WormHole" && gos[i].tag != "MainCamera" &&
				gos[i].name != "LevelList" && gos[i].tag != "SocialNetwork" &&
				gos[i].tag != "SocialEventManager")
				{
					Destroy(gos[i]);
				}
		}
	}
	
	void DestroyWormHole()
	{
		// Destroy takes effect at the end of the frame, so the messages below are still sent.
		Destroy(gameObject);
		Camera.main.gameObject.SendMessage("WormHoleDestroyedHandler", SendMessageOptions.DontRequireReceiver);
		GameObject ballObj = GameController.getBall();
		if(ballObj && ballObj.GetComponent<Ball>())
		{
			ballObj.GetComponent<Ball>().EnableRenderers();
		}
		
		
		
		newCamera.SendMessage("ShowHUDHandler", SendMessageOptions.DontRequireReceiver);
		newCamera.SendMessage("ShowPauseMenuHandler", SendMessageOptions.DontRequireReceiver);
	}
	
	void FadeWormHole(bool fadeIn, float speed)
	{
		for(int i = 0; i < renderers.Length; ++i)
		{
			if(fadeIn)
			{
				Color col = FetchColor(renderers[i]);
				// Fades in by speed alpha per second up to each renderer's recorded alpha; fading
				// out moves down to fadeTo.
				if(col.a < rendererAlpha[i])
					col.a += Time.deltaTime * speed;
				else
					col.a = rendererAlpha[i];
				
				PlaceColor(renderers[i], col);
			}
			else
			{
				Color col = FetchColor(renderers[i]);
				if(col.a > fadeTo)
					col.a -= Time.deltaTime * speed;
				else
					col.a = fadeTo;
				
				PlaceColor(renderers[i], col);
			}
		}
	}
	
	void ResetWormHoleAlphas()
	{
		// The flag makes the alpha restore happen only once.
		if(!alphaReserDone)
		{
			alphaReserDone = true;
			for(int i = 0; i < renderers.Length; ++i)
			{
				Color col = FetchColor(renderers[i]);
				col.a = rendererAlpha[i];
				PlaceColor(renderers[i], col);
			}
		}
	}
	
	Color FetchColor(Renderer r)
	{
		
		// Unity names instanced materials with " (Instance)"; the background material keeps its
		// colour in _Color and the others in _TintColor.
		return r.material.name == ("wormhole_bg (Instance)") ? r.material.GetColor("_Color") : r.material.GetColor("_TintColor");	
	}
	
	void PlaceColor(Renderer r, Color c)
	{
		if(r.material.name == "wormhole_bg (Instance)")
			r.material.SetColor("_Color", c);
		else
			r.material.SetColor("_TintColor", c);
	}
	
	void AlignWormHole(GameObject go)
	{
		// Places this object 10 units behind the camera on its line of sight with the camera's
		// rotation, then turns it 180 degrees about the left axis.
		gameObject.transform.position = go.transform.position + (go.transform.forward * -10.0f);
		gameObject.transform.rotation = go.transform.rotation;
		gameObject.transform.Rotate(Vector3.left, 180.0f);
	}
}
