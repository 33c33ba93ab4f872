using UnityEngine;

/// <summary>
/// Eases the main camera toward the position chosen by the static menuDirection, which other
/// scripts set to change menus.
/// </summary>
public class MenuMover : MonoBehaviour {

	Vector3 CamMainPos; //Menu vorn
	Vector3 CamGamePos; //Menu weg
	
	GameObject mainCamObject;
	
	//Menu positions. Settings inside inspector. 
	public Transform CamEpisodePos;
	public Transform CamCreditsPos;
	public Transform CamSettingsPos;
	
	public static Vector3 MenuBGPos;
	
	//MenuMover menu trigger helper
	public enum MenuDirection{toMain, toCredits, toEpisode, toLevel, toGame, toSettings, posOK, toNone}
	public static MenuDirection menuDirection;
	public static float MainFadeSpeed = 3.0f;
	
	Light bgLight;
	public float ligntIntensity = 1.0f;
	
	LevelList levelList;
	public Transform[] CamLevelPositions = new Transform[6];
	
	// Use this for initialization
	void Start () {
		//MenuDirection is initialized at Start(). Referenced inside the Update routine.
		//Possible values: toMain, toCredits, toEpisode, toLevel, toSettings,
		//	toGame, posOK (nothing turning)
		menuDirection = MenuDirection.posOK;
		
		//bg light intensity changer
		GameObject bgLightObject = GameObject.Find("BGLight");
		if(bgLightObject)
		{
			bgLight = bgLightObject.light;
			bgLight.intensity = ligntIntensity;
		}
		
		//save start pos of camera to have a relative position for menu travel
		mainCamObject = Camera.main.gameObject;
		if(mainCamObject)
		{
			CamMainPos = mainCamObject.transform.position;
			CamGamePos = new Vector3(-10, -30, 50);
		}
		
		//start screen cam pos
		if(GameController.targetMenu == GameController.TargetMenu.Levels)
		{
			mainCamObject.transform.position = CamGamePos;
			menuDirection = MenuDirection.toLevel;
			
			if(bgLight)
			{
				// Starting in the Levels or Episodes menu begins with the light off, so LightUpBG
				// fades it in.
				bgLight.intensity = 0;
			}
		}
		else if(GameController.targetMenu == GameController.TargetMenu.Episodes)
		{
			mainCamObject.transform.position = Vector3.zero;
			menuDirection = MenuDirection.toEpisode;
			
			if(bgLight)
			{
				bgLight.intensity = 0;
			}
		}
		
		levelList = GameController.GetLevelList();
	}

	
	// Update is called once per frame
	void Update () {
		switch(menuDirection)
		{
		case MenuDirection.toMain:
			LerpCam(CamMainPos);
			break;
		case MenuDirection.toCredits:
			LerpCam(CamCreditsPos.position);
			break;
		case MenuDirection.toEpisode:
			LerpCam(CamEpisodePos.position);
			LightUpBG();
			break;
		case MenuDirection.toLevel:
			ToLevel();
			LightUpBG();
			break;
		case MenuDirection.toSettings:
			LerpCam(CamSettingsPos.position);
			LightUpBG();
			break;
		case MenuDirection.toGame:
			LerpCam(CamGamePos);
			if(bgLight)
			{
				bgLight.intensity -= (Time.deltaTime * MainFadeSpeed * 0.5f);
			}
			break;
		default:
			break;
		}

	}
	
	void ToLevel()
	{
		if(levelList)
		{
			// currentPath must be a valid index into CamLevelPositions.
			LerpCam(CamLevelPositions[levelList.currentPath].position);
		}
		else
		{
			LerpCam(CamLevelPositions[0].position);
		}
	}
	void LerpCam(Vector3 to)
	{
		// Each frame covers deltaTime * 3 of the remaining distance. Clamping deltaTime to 0.05
		// caps that at 15%, so a frame hitch cannot overshoot the target.
		float realDeltaTime = Mathf.Clamp(Time.deltaTime, 0.0f, 0.05f);
		mainCamObject.transform.position = Vector3.Lerp(mainCamObject.transform.position, to, realDeltaTime * MainFadeSpeed);
		// Once within 0.001 the camera stops updating, until a new direction is set.
		if (Vector3.Distance(mainCamObject.transform.position, to) <= 0.001f)
		{
			menuDirection = MenuDirection.posOK;
		}
	}
	
	void OnDestroy()
	{
		// Stored statically so the position is still readable after this object is destroyed.
		MenuBGPos = gameObject.transform.position;
	}
	
	void LightUpBG()
	{
		if(bgLight)
		{
			if(bgLight.intensity < ligntIntensity)
			{
				bgLight.intensity += (Time.deltaTime * MainFadeSpeed);
				bgLight.intensity = Mathf.Clamp(bgLight.intensity, 0, ligntIntensity);
			}
		}
	}
}
