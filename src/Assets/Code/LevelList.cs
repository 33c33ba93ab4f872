using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class LevelList : MonoBehaviour
{
	/// <summary>
	/// A struct, so copies share the same levels list but each copy has its own prevLevel. Changes
	/// to prevLevel only stick when written through the episodes array element.
	/// </summary>
	public struct EpisodeInfo
	{
		//List of level information
		public List<LevelInfo>levels;
		//Scene name of the end sequence (the rocket launching).
		public string cutScene;
		public int prevLevel;
		public string name;
		
		public EpisodeInfo(string newName, string newCutScene)
		{
			levels = new List<LevelInfo>();
			
			name = newName;
			cutScene = newCutScene;
			prevLevel = 0;
		}
	}
	
	public struct LevelInfo
	{
		//Song played during the level
		public SongLibrary.SongID levelSong;
		//Scene name of the level
		public string levelName;
		
		
		public LevelInfo(string name, SongLibrary.SongID song)
		{
			levelName = name;
			levelSong = song;
		}	
	}
	
	public static bool confirmDialogVisible = false;
	
	//List of episodes
	public EpisodeInfo[] episodes = new EpisodeInfo[7];
	public int currentPath = 0;
	public int currentLevel = 0;
	public GameObject transitionPrefab;
	//Songs from the sample "song library" (SampleSongs folder) can be accessed trough the SongPlayer
	SongPlayer songPlayer;
	public AudioClip[] menuReceiveStarClips;
	public AudioClip[] menuFourthStarClips;
	public AudioClip[] menuFailedClips;
	public AudioClip[] menuClickClips;
	
	//Is it the the intro level
	bool intro = false;
	//Is it the the next level
	bool isNextLevel = false;
	public string newLevelName = string.Empty;
	SongLibrary.SongID newLevelSong;
	
	public static int levelLoaded = 0;
	
	public static bool isLowResDevice = false;
	
	//Is this a Sony Xperia device? We use this to detect the slide open, since we
	//cannot detect it any other way.
	public static bool isSonyXperia = false;
	
	//Only the first instance is kept, later ones destroy themselves
	private static bool bFirstLevelList = true;
	
	private string message = "Do you really want to quit?";
	
	Rect dialogRect;
	Texture2D dialogTexture;
	
	//GUI skin used on all scenes
	GUISkin skin;
	Font font;
	private int frameDialogOpened;
	private bool unpauseAfterDialog = true;
	private bool enableInputAfterDialog = true;
	private bool pauseAfterCameraLoaded = false;
	
	private bool exitButtonSelected = false;
	//Android's configuration class for this particular device.
	static AndroidJavaObject currentConfig = null;
	//A different mechanism is needed for older versions of Android
	static bool oldFirmwire = false;
	
	
	
	void Start ()
	{
		// Only the first LevelList survives. The flag is static and never reset, so a copy placed
		// in a later scene destroys itself before touching any state.
		if(!bFirstLevelList)
		{
			Destroy(gameObject);
			return;
		}
		bFirstLevelList = false;
		
		//Make sure the GUI font doesn't overflow if our font is too big
		GUIHelper.InitFonts();
		
		// Incremented once per episode block, running 0 to 6. It must stay below the length of
		// episodes (7), or an added block throws IndexOutOfRangeException.
		int currentEpisode = 0;
		
		
		songPlayer = gameObject.GetComponent<SongPlayer>();
		if(!songPlayer)
		{
			Debug.LogError("Song player missing!");
		}
		
		//Game object is our persistent object that stores our state from scene to scene
		DontDestroyOnLoad (gameObject);
		
		#region Set episodes

		//FREE LEVELS EPISODE 1
		episodes[currentEpisode] = new EpisodeInfo("1. HelloWorld", "CutSceneEpisode1End");
		// The list is a reference held inside the struct, so adding to currentLevels fills the
		// episode already stored in the array.
		List<LevelInfo> currentLevels = episodes[currentEpisode].levels;
		if(!GameController.liteVersion)
		{
			currentLevels.Add(new LevelInfo("e1Ring", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("e1Circle", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("Hexagon", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("e1Triangle", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("e1Rectangle", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("Pentagon", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("Rectangle3", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("e1CircleMid", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("EllipseNoMid", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("e1Crater", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("e3Star", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("2Recs", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("e1KuiXiu", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("Salmari", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("e1Ellipse", SongLibrary.SongID.twinkle));
		}
		else//Lite version levels
		{
			currentLevels.Add(new LevelInfo("e1Ring", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("e1Rectangle", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("OneUp", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("e1CircleMid", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("CoCube", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("e4CSpecial", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("e4Helmet", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("e1Carina", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("e4Clock", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("Ghost", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("e1Ellipse", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("EuroSpecial", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("RedCross", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("GreetingLite", SongLibrary.SongID.twinkle));
			currentLevels.Add(new LevelInfo("e2Volans", SongLibrary.SongID.twinkle));
		}
		
		//EPISODE 2
		currentEpisode++;
		episodes[currentEpisode] = new EpisodeInfo("2. Focus", "CutSceneEpisode2End");
		currentLevels = episodes[currentEpisode].levels;
		currentLevels.Add(new LevelInfo("CoCube", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("7Side", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("StarGate", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("RectCenterPiece", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("CircleSlice", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("RectArrow", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("SquareWheel", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("CubicHourglass", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("IceCream", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("Bone", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("CubicLove", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("RedCross", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("Bent", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("Fish", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("Alien", SongLibrary.SongID.twinkle));
		
		//EPISODE 3
		currentEpisode++;
		episodes[currentEpisode] = new EpisodeInfo("3. Kinetics", "CutSceneEpisode3End");
		
		currentLevels = episodes[currentEpisode].levels;
		currentLevels.Add(new LevelInfo("OneUp", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Cloud", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Heart", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("Ghost", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("FaceSystem", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Camera", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4C", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Pinball", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("Pyramid", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("Radioactive", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Invader", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("Bomb", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("Euro", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Wrench", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Guitar", SongLibrary.SongID.twinkle));
		
		//EPISODE 4
		currentEpisode++;
		episodes[currentEpisode] = new EpisodeInfo("4. Dimensions", "CutSceneEpisode4End");
		
		currentLevels = episodes[currentEpisode].levels;
		currentLevels.Add(new LevelInfo("e4Baseball", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Cubicart", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Clock", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4tblockeasy", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Jingjang", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Flower", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Peace", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Boxinbox", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Telephone", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Lily", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Recycle", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Umbrella", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Snowflake", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Tblocks", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e4Brokentriangles", SongLibrary.SongID.twinkle));
		
		//EPISODE 5
		currentEpisode++;
		episodes[currentEpisode] = new EpisodeInfo("5. Relative", "CutSceneEpisode5End");
		
		currentLevels = episodes[currentEpisode].levels;
		currentLevels.Add(new LevelInfo("Turtle", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e5ZhangXiu", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("CubicAmeba", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("Duck", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("Greeting", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("Hourglass", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e1Vela", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e2Leo", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("Snowman", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e3Tucana", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e1Sagitta", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e2Lupus", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e2Cetus", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e1ChichiriBoshi", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e2Perseus", SongLibrary.SongID.twinkle));
		
		//EPISODE 6
		currentEpisode++;
		episodes[currentEpisode] = new EpisodeInfo("6. Perfect Lines", "CutSceneEpisode6End");
		
		currentLevels = episodes[currentEpisode].levels;
		currentLevels.Add(new LevelInfo("e5Triangle", SongLibrary.SongID.OdetoJoy));
		currentLevels.Add(new LevelInfo("e5CircleMid", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e6ZhangXiu", SongLibrary.SongID.OdetoJoy));
		currentLevels.Add(new LevelInfo("e5TripleDonut", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e6Flatpentagon", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e6Puzzlepiece", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("FourDots", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e5Cancer", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e5Draco", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e6Crossmid", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e6Ninjastar", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e5Aquila", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e5Centaurus", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e5Puppis", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e6Snowman", SongLibrary.SongID.twinkle));
		
		//EPISODE 7
		currentEpisode++;
		episodes[currentEpisode] = new EpisodeInfo("7. Finale", "CutScene_Finale3d");
		currentLevels = episodes[currentEpisode].levels;
		currentLevels.Add(new LevelInfo("e7Crux", SongLibrary.SongID.OdetoJoy));
		currentLevels.Add(new LevelInfo("e7Scorpius", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e7Orion", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e7Pegasus", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e7Lacerta", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e7Capricornus", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e7ShiXiu", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e7Sagittarius", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e7Eridanus", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e7Pavo", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e7CanisMajor", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e7YiXiu", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e7Lepus", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e7Gemini", SongLibrary.SongID.twinkle));
		currentLevels.Add(new LevelInfo("e7Virgo", SongLibrary.SongID.twinkle));
		
		#endregion
		
		//Make sure that we don't have the same level twice
		if(!GameController.liteVersion)//Lite version has a small number of levels so no need to check there
		{
			List<string> allLevelNames = new List<string>();
			foreach(EpisodeInfo episode in episodes)
			{
				foreach(LevelInfo level in episode.levels)
				{
					// Duplicates are only logged. The later entry stays in its episode and the
					// lookup is linear over every name seen so far.
					if(allLevelNames.IndexOf(level.levelName) != -1)
					{
						Debug.LogError("Level in multiple episodes:" + episode.name + " lvlname:"+level.levelName);
					}
					else
					{
						allLevelNames.Add(level.levelName);
					}
				}
			}
		}
		
		
		if(Screen.width <= 480)
		{
			isLowResDevice = true;
		}
		
		//Detect if this is a sony xperia model. Load the slider code for Android.
		if(SystemInfo.deviceModel.Contains("Sony") && SystemInfo.deviceModel.Contains("R800"))
		{
			isSonyXperia = true;
		}
		
		if(GameController.liteVersion)
		{
			GameController.maxSkipped = 5;
			//Activate all levels, even if they are not purchased
			GameController.unlocked = true;
		}
		
		// Turns off the layout pass for OnGUI, so GUILayout calls cannot be used in this
		// component.
		useGUILayout = false;
		
		// DefaultSkin must exist in Resources. If it is null, the GetStyle call below throws and
		// the rest of Start is skipped.
		skin = Resources.Load("DefaultSkin") as GUISkin;
		GUIHelper.AdjustFontSize(skin);
		font = GUIHelper.FetchFont();
		
		GUIHelper.AdjustFontSize(skin);
		
		if(isSonyXperia)
		{
			// currentConfig is only set for Xperia devices. isSlideOpen returns early on every
			// other device, so it never reads the null reference.
			InitAndroidConfigLink();
		}
		dialogTexture = skin.GetStyle("ConfirmBackground").normal.background;
		
		InitAndroidKeyPlugin();
	}
	
	#region callbacks
		
	public delegate void AsyncLevelLoadedDelegate(string levelName);
	public event AsyncLevelLoadedDelegate AsyncLevelLoaded;
		
	#endregion
		
	
	void Update()
	{
		//Back key opens or closes the quit dialog
		if(!isSonyXperia && Input.GetKeyUp(KeyCode.Escape))
		{
			if(!confirmDialogVisible)
			{
				QuitWithConfirmation();
			}
			else
			{
				StartCoroutine(HideConfirmationDialog());
			}						
		}  
		
		//Pause camera when it becomes available (it is loaded a couple of frames
		//later, due to an event complete chain reaction)
		if(pauseAfterCameraLoaded &&  Camera.main)
		{
			Camera.main.SendMessage("Pause");
			pauseAfterCameraLoaded = false;
		}
		
		//We cannot detect a slide open unless we have a menu open.
		//We replace the back keyboard handling for this, slide keyboard handling
		if(confirmDialogVisible && isSonyXperia)
		{
			//Make sure the slide is still open. Check every frame, since the user might
			//close the slide while this is open.
			if(isSlideOpen())
			{
				//These two always go in pairs, even if the user
				//switched directions mid-press, so we can safely toggle at both ends
				if(Input.GetKeyUp(KeyCode.LeftArrow))
				{
					exitButtonSelected = !exitButtonSelected;
				}
				if(Input.GetKeyUp(KeyCode.RightArrow))
				{
					exitButtonSelected = !exitButtonSelected;
				}
				if(Input.GetKeyUp("joystick button 0"))
				{
					if(exitButtonSelected)
					{//Exit
						Application.Quit();
					}
					else
					{//Cancel
						StartCoroutine(HideConfirmationDialog());
					}
				}
				
				//Cancel on escape (Needs custom jar to work)
				if(Input.GetKeyUp("joystick button 3"))
				{
					//Various android devices send a screen tap as a joystick button 3 event
					//so we need to make sure this wasn't generated when we tapped the screen
					//to open the dialog (which opened the dialog and immedeately canceled it)
					if(frameDialogOpened != Time.frameCount)
					{
						StartCoroutine(HideConfirmationDialog());
					}
				}
			}
			//in case the slide is not open, and the person has some hardware keyboard,
			//any key will work just like escape does, or cancel, close dialog
			//also, on galaxy nexus, escape seems to work after the slide is open, making this unnecessary
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				StartCoroutine(HideConfirmationDialog());
			}
		}
	}
	
	public void OnGUI()
	{
		if(!confirmDialogVisible)
		{
			return;
		}
		
		DrawExitConfirmDialog();
	}
	
	private void DrawExitConfirmDialog()
	{
		GUI.skin = skin;
		// Captured after GUI.skin is assigned, so this is the skin's own font from before
		// FetchFont replaced it. It is restored at the end.
		Font oldFont = GUI.skin.font;
		Color oldColor = GUI.contentColor;
		
		GUI.contentColor = Color.black;
		//Make sure the GUI font doesn't overflow if our font is too big
		if(font != null)
		{
			GUIHelper.AdjustFontSize(skin);
		}
		skin.font = GUIHelper.FetchFont();
		
		// The dialog is 60% of the screen wide and 40% high, centred. For an 800x480 screen that
		// is 480x192 at (160,144).
		float boxHeight = Screen.height * 0.4f;
		float boxWidth = Screen.width * 0.6f;
		dialogRect = new Rect(Screen.width * 0.5f- boxWidth/2f,
			Screen.height * 0.5f - boxHeight/2f, boxWidth, boxHeight);
		
		GUI.DrawTexture(dialogRect, dialogTexture);
		
		//Button rectangles
		float padding = Screen.height * 0.025f;
		float buttonHeight = Screen.height * 0.2f;
		
		// Two buttons and three paddings fill the width: w = 2*buttonWidth + 3*padding. At
		// 800x480, padding is 12, so buttonWidth is 240 - 18 = 222.
		float buttonWidth = dialogRect.width / 2f  -  1.5f * padding;
		
		//Increase the font on the selected button
		if(!exitButtonSelected && isSlideOpen())
		{
			GUIHelper.AdjustHugeFont(skin);
		}
		
		// The buttons sit padding/2 above the dialog's bottom edge. In the example their top is
		// 144 + 192 - 6 - 96 = 234, "No" starts at x=172 and "Yes" at 406.
		Rect buttonRect1 = new Rect(dialogRect.x+padding, dialogRect.yMax - padding*0.5f - buttonHeight,
			buttonWidth, buttonHeight);
		Rect buttonRect2 = new Rect(dialogRect.x+padding*2f+buttonWidth, dialogRect.yMax - padding*0.5f - buttonHeight,
			buttonWidth, buttonHeight);
		
		if (GUI.Button(buttonRect1,"No", skin.GetStyle("ConfirmButton")))
		{
			StartCoroutine(HideConfirmationDialog());
		}
		
		//Even if the size was adjusted, reset it
		GUIHelper.AdjustFontSize(skin);
		if(exitButtonSelected && isSlideOpen())
		{
			GUIHelper.AdjustHugeFont(skin);
		}		
		if (GUI.Button(buttonRect2,"Yes", skin.GetStyle("ConfirmButton")))
		{
			Application.Quit();
		}
		
		//Even if the size was adjusted, reset it
		GUIHelper.AdjustFontSize(skin);
		Vector2 size = GUIHelper.CalculateLabelSize(message);
		// The message is centred horizontally and placed midway between the dialog top and the
		// button tops. In the example its centre is at y = 144 + 90/2 = 189.
		GUI.Label(new Rect(dialogRect.x+dialogRect.width/2f - size.x/2f, dialogRect.y + (buttonRect2.yMin-dialogRect.yMin)/2f - size.y/2f, size.x, size.y), message);
		
		
		GUI.skin.font = oldFont;
		GUI.contentColor = oldColor;
	}
	
	private IEnumerator HideConfirmationDialog()
	{
		//A pause still waiting for the camera to load is no longer wanted
		pauseAfterCameraLoaded = false;
		// Unpauses only if the game was running when the dialog opened. A game that was already
		// paused stays paused.
		if(unpauseAfterDialog && Camera.main)
		{
			Camera.main.SendMessage("UnPause");
		}
		// Restores the input state recorded in QuitWithConfirmation. Input is disabled explicitly
		// when it was off before the dialog opened.
		if(enableInputAfterDialog && Camera.main)
		{
			Camera.main.SendMessage("EnableInput");
		}
		else if(Camera.main)
		{
			Camera.main.SendMessage("DisableInput");
		}
		// The flag clears one frame later. Until then the dialog is still drawn and
		// QuitWithConfirmation still returns early.
		yield return null;
		
		confirmDialogVisible = false;
	}
	

	public void QuitWithConfirmation()
	{
		//Already active
		if(confirmDialogVisible)
		{
			return;
		}
		
		if(LCSceneBase.ReceiveInput)
		{
			enableInputAfterDialog = true;
		}
		else
		{
			enableInputAfterDialog = false;
		}
		
		// Remembers whether the game was already paused, so closing the dialog does not unpause a
		// game the player paused.
		if(LCSceneBase.Paused)
		{
			unpauseAfterDialog = false;
		}
		else
		{
			unpauseAfterDialog = true;
			if(Camera.main)
			{
				Camera.main.SendMessage("Pause");
			}
			else
			{
				pauseAfterCameraLoaded = true;
			}
		}
		
		confirmDialogVisible = true;
		// Recorded so the button 3 handler in Update can ignore a release from the tap that opened
		// the dialog.
		frameDialogOpened = Time.frameCount;
	}
	
	#region LevelChangingFunctions
		
	public int GetNumEpisodes()
	{
		return episodes.Length;
	}
		
	public string GetEpisodeName(int episode)
	{
		// Only the upper bound is checked, so callers must pass episode >= 0. The same applies to
		// the other per-episode getters below.
		if(episode < episodes.Length)
		{
			return episodes[episode].name;
		}
		Debug.LogError("GetEpisodeName, index too high:"+episode);
		return string.Empty;
	}
		
	//Jump straight to the next episode (for debugging)
	public bool GotoNextEpisode()
	{
		// Only currentPath changes. currentLevel keeps its old index, which then applies to the
		// new episode.
		if(currentPath+1 < episodes.Length && !GameController.liteVersion)
		{
			currentPath++;
			return true;
		}
		return false;
	}
		
	public int GetNumLevels(int episode)
	{
		if(episode < episodes.Length)
		{
			return episodes[episode].levels.Count;
		}
		Debug.LogError("GetNumLevels, index too high:"+episode);
		return 0;
	}
		
	public int GetPrevLevelIndex(int episode)
	{
		if(episode < episodes.Length)
		{
			return episodes[episode].prevLevel;
		}
		Debug.LogError("GetPrevLevelIndex, index too high:"+episode);
		return 0;
	}
		
	public void SetPrevLevelIndex(int episode, int newPrevLevelIndex)
	{
		if(episode < episodes.Length)
		{
			episodes[episode].prevLevel = newPrevLevelIndex;
		}
		else
		{
			Debug.LogError("SetPrevLevelIndex, index too high:"+episode);
		}
	}
		
	public string GetCurrentLevelName()
	{
		return GetLevelName(currentPath, currentLevel);
	}
	
	public string GetLevelName(int episode, int levelIndex)
	{
		if(episode < episodes.Length)
		{
			//Episodes and levels, we just start them from 1
			return (episode+1).ToString(CultureInfo.InvariantCulture)+"-"+(levelIndex+1).ToString(CultureInfo.InvariantCulture);
		}
		return string.Empty;
	}
	
	void LoadNewLevel()
	{
		bool lastLevel = false;
		List<LevelInfo> currentLevels = episodes[currentPath].levels;
			
		//Advance to next one
		if(isNextLevel && currentLevel < currentLevels.Count)
		{
			currentLevel++;
			if(currentLevel >= currentLevels.Count)
			{
				lastLevel = true;
			}
		}
			
		// Intro takes precedence over the indices and always loads the finale cut scene.
		if(intro)
		{
			newLevelName = "CutScene_Finale3d";
			intro = false;
		}
		else if(lastLevel)
		{
			// newLevelSong is not updated on the intro and cut scene paths, so AsyncLoadNewLevel
			// loads the song of the previously loaded level.
			newLevelName = episodes[currentPath].cutScene;
		}
		else
		{
			newLevelName = currentLevels[currentLevel].levelName;
			newLevelSong = currentLevels[currentLevel].levelSong;
			
			// Stores the index of the level being started, so it can be read back with
			// GetPrevLevelIndex.
			SetPrevLevelIndex(currentPath, currentLevel);
			GameController.NewRules();
			
			Debug.Log(newLevelName);
		}
		
		StartCoroutine(AsyncLoadNewLevel());
	}
	
	//returns true on success, false on failure
	bool FindLevelInPath(string name)
	{
		List<LevelInfo> currentLevels = episodes[currentPath].levels;
		for(int i = 0; i < currentLevels.Count; i++)
		{
			if(currentLevels[i].levelName == name)
			{
				currentLevel = i;
				return true;
			}
		}
		return false;
	}
	
	
	IEnumerator AsyncLoadNewLevel()
	{
		// Counts every load started since the app launched. It is never reset here.
		levelLoaded++;
		songPlayer.LoadSong(newLevelSong);
		
		// The scene is added to the ones already loaded. Objects from the stopped level are not
		// unloaded here.
		AsyncOperation async = Application.LoadLevelAdditiveAsync(newLevelName);
		yield return async;
		// Waits one extra frame after loading completes before starting ambient sound and
		// notifying listeners.
		yield return null;
		if(audio && GameController.useAmbientSound)
		{
			audio.Play();
		}
		
		// Null when nothing has subscribed, so the event is only raised when there is a listener.
		if(AsyncLevelLoaded != null)
		{
			AsyncLevelLoaded(newLevelName);
		}
	}
	
	/// <summary>
	/// Level loading starts only here. The Change* methods just stop the level and spawn the
	/// transition.
	/// </summary>
	public void StartAsyncLoad()
	{
		LoadNewLevel();
		
	}
	
	
	//jump to the intro level
	public void ChangeLevelToIntro()
	{
		StopCurrentLevel();
		
		intro = true;
		isNextLevel = false;
		currentPath = 0;
		currentLevel = 0;
		
		InstantiateWormhole(false);
	}
	
	//jump to level with given name
	public void ChangeLevelTo(int path, string levelName)
	{
		StopCurrentLevel();
		
		isNextLevel = false;
		// currentPath is changed before the lookup. If the name is not found, it keeps the new
		// path while the episode menu opens.
		currentPath = path;
		
		if(FindLevelInPath(levelName))
		{
			InstantiateWormhole(false);	
		}
		else
		{
			Debug.LogError("level not found");
			GameController.ActivateMenuInsideGame(GameController.TargetMenu.Episodes);
		}
	}

	//jump to level in given path index (episode) and level index
	public void ChangeLevelTo(int path, int levelIndex, bool quickReset)
	{
		StopCurrentLevel();

		isNextLevel = false;
		currentPath = path;
		currentLevel = levelIndex;

		InstantiateWormhole(quickReset);
	}

	//jump to next level
	public void ChangeNextLevel()
	{
		StopCurrentLevel();
		
		isNextLevel = true;
		
		InstantiateWormhole(false);
	}
	
	//Reload the same level
	public void ReloadThisLevelWormHole()
	{
		StopCurrentLevel();
		isNextLevel = true;
		
		// This overload sets isNextLevel back to false, so the same level is reloaded with the
		// quick reset transition.
		ChangeLevelTo(currentPath, currentLevel, true);
	}
	
	void StopCurrentLevel()
	{
		//Stop the background sound if there is one playing
		if(audio)
		{
			audio.Stop();
		}
		
		songPlayer.StopSong();	
		// Stops audio and removes balls before the transition, so nothing from the old level plays
		// during it.
		Ball.destroyBalls(false);
	}
	
	void InstantiateWormhole(bool quickReset)
	{
		if(transitionPrefab)
		{
			if(audio)
			{
				audio.Stop();
			}
			//PLAY WORMHOLE ANIMATION
			Camera.main.SendMessage("DisableInput", SendMessageOptions.DontRequireReceiver);
			GameObject clone;
			clone = Instantiate(transitionPrefab) as GameObject;
			WormHoleTransition transition = clone.GetComponent<WormHoleTransition>();
			if(transition)
			{
				// quickReset is passed to the transition only when the prefab has a
				// WormHoleTransition component. Otherwise the flag is dropped.
				transition.quickReset = quickReset;
			}
		}
		else
		{
			Debug.LogError("No transition prefab!");
		}
	}
	#endregion
	
	
	#region Android Xperia Phone Slider Keyboard
	private void InitAndroidConfigLink()
	{
		// The using block disposes only the UnityPlayer class handle. The configuration object
		// stays in the static field for the rest of the session.
		using (AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) 
		{
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			currentConfig = jo.Call<AndroidJavaObject> ("getResources").Call<AndroidJavaObject> ("getConfiguration");

			// On this firmware the slide is read from hardKeyboardHidden instead of
			// navigationHidden.
			if(SystemInfo.operatingSystem.Contains("3.0.A.2.181"))
			{
				oldFirmwire = true;
			}
		}		
	}
	
	//We use this for manual detection since Unity can't detect it.
	public static bool isSlideOpen()
	{
		if(!isSonyXperia)
		{
			return false;
		}
		
		int navKeysHidden;
		//Detect the slider by reading variables in Android's configuration class
		if(!oldFirmwire)
		{
			navKeysHidden = currentConfig.Get<int> ("navigationHidden");
		}
		else
		{
			navKeysHidden = currentConfig.Get<int> ("hardKeyboardHidden");
		}
		//This is not accurate with all Android versions, in the future,
		//if problems are present, use a more specific detection mechanism
		if(navKeysHidden == 2 ||//Open soft
			navKeysHidden == 0//Nothing haradkeyboardhidden is unset, on Android 4
			//It can also be 1, if the device doesn't have a native QWERT keyboard
		)
		{
			return false;
		}
		
		return true;
	}
		
	#endregion
	
	#region symbian Xperia Phone Slider Keyboard
	
	private void InitAndroidKeyPlugin()
	{
	}
	#endregion
}
