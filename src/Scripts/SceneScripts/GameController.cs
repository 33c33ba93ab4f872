/*
 * Holds game-wide settings and cached scene lookups in static fields, and coordinates the scene's
 * GUI and menus. Start adds or finds the pause, level-complete and HUD components on this object,
 * and OnGUI draws them on each GUI pass. Static getters find the rules, level list and social HUD
 * lazily and cache them. Menu calls enable components on the main camera or reload the splash
 * scene. Two static pools recycle menu and blip objects first-in first-out, and sounds play
 * through the main camera's AudioSource.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameController : LCSceneBase {
	public static bool useStarLitEffect = true;
	public static bool useStarLitHUDEffect = true;
	public static bool useAmbientSound = true;
	public static bool useStarLitSound = true;
	public static bool usePlaySongSounds = true;
	public static bool useDrawHUDBounceBar = true;
	public static bool debug = false; // True for debug
	public static bool unlocked = false;
	public static bool liteVersion = false;
	public static string debugInput = string.Empty;
	public static string debugPass = "0101";
	public static int maxSkipped = 10;

	/// <summary>
	/// These lists are static, so they persist across scene loads.
	/// </summary>
	static List<GameObject> menuObjectPool = new List<GameObject>();
	static List<GameObject> menuBlipObjectPool = new List<GameObject>();

	public static TargetMenu targetMenu;
	public static TargetMenu previousMenu;

	public delegate void LevelStartDelegate();
	public static event LevelStartDelegate LevelStart;

	GUISkin defaultSkin;
	PauseMenu pauseMenu;
	LevelCompleteMenu levelCompleteMenu;
	HUD hud;
	
	// Game stuff
	private static GameRules gameRules;
	private static LevelList levelList;
	private static SocialNetworksHUD socialHUD;

	public enum TargetMenu {
		Main,
		Episodes,
		Levels,
		Game,
		Credits,
		Settings,
	};
	
	void Start () {
		defaultSkin = Resources.Load("DefaultSkin") as GUISkin;

		// When an OldMainCamera exists, this object's camera and audio listener are switched off
		// so they defer to it.
		if(GameObject.Find("OldMainCamera")) {
			camera.enabled = false;
			gameObject.GetComponent<AudioListener>().enabled = false;
		}

		pauseMenu = gameObject.AddComponent<PauseMenu>();
		levelCompleteMenu = gameObject.AddComponent<LevelCompleteMenu>();
		hud = gameObject.GetComponent<HUD>();

		GetLevelList();
		// The help overlay is added only on the first level of the first path, where both indices
		// are 0; a missing LevelList skips it.
		if(levelList && levelList.currentPath == 0 && levelList.currentLevel == 0) {
			gameObject.AddComponent<HelpHUD>();
		}
		
	}
	void OnGUI () {
		// GUI.skin applies only within the current OnGUI call, so it is set every time before
		// drawing.
		GUI.skin = defaultSkin;

		// Later draw calls land on top, so the HUD overlays both menus.
		pauseMenu.DrawGUI();
		levelCompleteMenu.DrawGUI();
		hud.DrawGUI();
		
		if (debug) {
			VersionGUI.DrawGUI();
		}
	}
	
	public static GameRules GetGameRules() {
		// Unity's bool test also fails for a destroyed component, so a stale cache after a scene
		// change triggers a fresh lookup on the main camera.
		if (gameRules)
			return gameRules;
		else if (Camera.main) {
			gameRules = Camera.main.GetComponent<GameRules>();
			return gameRules;
		} else {
			return null;
		}
	}

	public static void NewRules() {
		// The next GetGameRules call will then read the rules off the current main camera.
		gameRules = null;
	}

	public static LevelList GetLevelList() {
		if (levelList)
			return levelList;

		GameObject levelListObj = GameObject.Find("LevelList");
		// If the object is absent nothing is cached, and null is returned.
		if (levelListObj)
			levelList = levelListObj.GetComponent<LevelList>();

		return levelList;
	}
	
	public static SocialNetworksHUD GetSocialHUD() {
		if (socialHUD)
			return socialHUD;
		GameObject socialHUDObj = GameObject.FindGameObjectWithTag("SocialNetwork");
		if (socialHUDObj) {
			socialHUD = socialHUDObj.GetComponent<SocialNetworksHUD>();
		}
		return socialHUD;
	}
	
	public static GameObject getLevel() {
		if (GameObject.Find("Level")) {
			return GameObject.Find("Level");
		}
		return null;
	}

	public static GameObject getBall() {
		// The tag lookup comes first; otherwise every active GameObject is scanned for a Ball
		// component, which costs a full scene search per call.
		if (GameObject.FindGameObjectWithTag("Player")) {
			return GameObject.FindGameObjectWithTag("Player");
		}
		// Second tier, find objects with this scripts
		GameObject[] objects = (GameObject[])FindObjectsOfType(typeof(GameObject));
		foreach (GameObject gameObject in objects) {
			if (gameObject.GetComponent<Ball>() != null) {
				return gameObject;
			}
		}
		return null;
	}
	
	public void EnableRotationControls(bool enabled) {
		GetComponent<RotationControls>().enabled = enabled;
	}
	
	public static Vector3 getPivot() {
		GameObject pivot = GameObject.Find("PivotPoint");
		if (pivot != null) {
			return pivot.transform.position;
		} else {
			Debug.LogError ("Pivotpoint not found!");
			// Falling back to the origin after logging means callers never receive null.
			return Vector3.zero;
		}
	}
	
	public void StartLevel() { 
		// The hit count resets before the event fires, so handlers start from zero.
		Ball.HitCount = 0;

		// LevelStart is null when nothing has subscribed.
		if (LevelStart != null) {
			LevelStart();
		}
	}
	
	/// <summary>
	/// Records the previous menu, then enables only the target's component; other menu components
	/// keep their state, and Game enables nothing.
	/// </summary>
	public static void ActivateMenu(TargetMenu newTargetMenu) {
		previousMenu = targetMenu;
		targetMenu = newTargetMenu;
		
		GameObject mainCamera = Camera.main.gameObject;
		switch (targetMenu) {
		case TargetMenu.Episodes:
			mainCamera.GetComponent<EpisodeSelectionMenu3D>().enabled = true;
			break;
		case TargetMenu.Levels:
			mainCamera.GetComponent<LevelSelectionMenu3D>().enabled = true;	
			break;
		case TargetMenu.Main:
			mainCamera.GetComponent<Main3D>().enabled = true;
			break;
		case TargetMenu.Credits:
			mainCamera.GetComponent<Credits3D>().enabled = true;
			break;
		case TargetMenu.Settings:
			mainCamera.GetComponent<AudioMenu>().enabled = true;
			break;
		default:
			break;
		}
	}

	public static void InitializeMenu(TargetMenu newTargetMenu) {
		targetMenu = newTargetMenu;
		
		GameObject mainCamera = Camera.main.gameObject;
		// Episode selection stays enabled under Levels too; Settings is not handled here, and
		// Credits3D is set only if the camera has one.
		mainCamera.GetComponent<EpisodeSelectionMenu3D>().enabled = (targetMenu == TargetMenu.Episodes || targetMenu == TargetMenu.Levels);
		mainCamera.GetComponent<LevelSelectionMenu3D>().enabled = (targetMenu == TargetMenu.Levels);
		mainCamera.GetComponent<Main3D>().enabled = (targetMenu == TargetMenu.Main);
		if (mainCamera.GetComponent<Credits3D>())
			mainCamera.GetComponent<Credits3D>().enabled = (targetMenu == TargetMenu.Credits);
	}
	
	public static void ActivateMenuInsideGame(TargetMenu newTargetMenu) {
		if(GetLevelList()) {
			GetLevelList().audio.Stop();
		}

		// The target lives in a static field, so it survives the SplashScreen load below.
		targetMenu = newTargetMenu;
		
		if (Camera.main) {
			// DontRequireReceiver stops an error when no component handles EnableInput.
			Camera.main.SendMessage("EnableInput", SendMessageOptions.DontRequireReceiver);
		}
		
		Application.LoadLevel("SplashScreen");
	}
	
	public static void AddMenuObjectList(List<GameObject> menuObjectList) {
		foreach (GameObject menuObject in menuObjectList)
			menuObjectPool.Add(menuObject);
	}
	
	public static void AddBlipObjectList(List<GameObject> bliObjectList) {
		foreach (GameObject blipObject in bliObjectList)
			menuBlipObjectPool.Add(blipObject);
	}
	
	/// <summary>
	/// Detaches the object before checking its old parent, so a parent left empty and inactive is
	/// destroyed; the object is then deactivated and pooled.
	/// </summary>
	public static void AddMenuObject(GameObject menuObject) {
		GameObject parentMenuObject = null;
		if (menuObject.transform.parent != null) {
			parentMenuObject = menuObject.transform.parent.gameObject;
		}

		menuObject.transform.parent = null;

		if (parentMenuObject != null && parentMenuObject.transform.childCount == 0 && !parentMenuObject.active) {
			Destroy(parentMenuObject);
		}

		menuObject.SetActiveRecursively(false);

		menuObjectPool.Add(menuObject);
	}
	
	/// <summary>
	/// Hands out the oldest pooled object, reactivated and reset to identity rotation, or null when
	/// the pool is empty.
	/// </summary>
	public static GameObject GetMenuObject() {
		if (menuObjectPool.Count > 0) {
			GameObject menuObject = menuObjectPool[0];
			menuObjectPool.Remove(menuObject);
			menuObject.SetActiveRecursively(true);
			menuObject.transform.rotation = Quaternion.identity;
			return menuObject;
		}
		return null;
	}
	
	public static void ClearMenuObjectPool() {
		// Destroy is deferred to the end of the frame, so the list is cleared separately, and the
		// created flag is reset to match the empty pool.
		for (int i = 0; i < menuObjectPool.Count; i++) {
			Destroy(menuObjectPool[i]);
		}
		menuObjectPool.Clear();
		LevelSelectionMenu3D.menuItemsCreated = false;
	}
	
	public static void AddMenuBlipObject(GameObject blipObject) {
		blipObject.SetActiveRecursively(false);
		menuBlipObjectPool.Add(blipObject);
	}
	
	public static GameObject GetMenuBlipObject() {
		if (menuBlipObjectPool.Count > 0) {
			GameObject blipObject = menuBlipObjectPool[0];
			menuBlipObjectPool.Remove(blipObject);
			blipObject.SetActiveRecursively(true);
			return blipObject;
		}
		return null;
	}
	
	public static void ClearMenuBlipObjectPool() {
		for (int i = 0; i < menuBlipObjectPool.Count; i++) {
			Destroy(menuBlipObjectPool[i]);
		}
		menuBlipObjectPool.Clear();
		LCSlidingMenuBase3D.menuBlipItemsCreated = false;
	}
	
	/// <summary>
	/// Uses the cached levelList field directly, so GetLevelList must already have found it. The
	/// integer Random.Range excludes its upper bound, so with three clips the index is 0, 1 or 2.
	/// </summary>
	public static void PlayClick() {
		// Adds an AudioSource on first use so the camera's audio property is not null.
		if (!Camera.main.audio) {
			Camera.main.gameObject.AddComponent<AudioSource>();
		}
		
		Camera.main.audio.clip = levelList.menuClickClips[Random.Range(0, levelList.menuClickClips.Length)];
		Camera.main.audio.Play();
	}
	
	public static void PlayAudio(AudioClip clip) {
		if (!Camera.main.audio) {
			Camera.main.gameObject.AddComponent<AudioSource>();
		}
		
		Camera.main.audio.clip = clip;
		Camera.main.audio.Play();
	}
}
