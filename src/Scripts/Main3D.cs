/*
 * Runs the 3D main menu. Start pushes the settings and exit buttons against the screen edges and
 * lines up the credits button. Update turns a tap, a mouse click or a keypad press into one of
 * four choices. A choice sets MenuMover.menuDirection and the credits or settings flag and raises
 * fadeOut. On the next Update, FadeOut activates the matching GameController menu and disables
 * this component, and OnEnable clears those flags for the next visit. For keypad input,
 * x_selectedItem is -1 while nothing is highlighted, and 0 to 3 pick a button through Get3DButton.
 */
using UnityEngine;
using System.Collections;

public class Main3D : MonoBehaviour {
	private const float SCREEN_FADE_SPEED = 0.9f;
	

	public Texture2D background;

	private GUISkin skin;
	
	private bool fadeIn = true;
	private bool fadeOut = false;
	private bool credits = false;
	private bool settings = false;
	
	//Title
	public string twinkleText = "Twinkle...\nGo light up the stars!";
	private Texture2D characterIcon;
	
	
	// Buttons 3D
	public GameObject creditsButton;
	public GameObject episodeMenuButton;
	public GameObject exitButtonAndroid; // Android Exit
	public GameObject settingsButton; // Menu Settings
	
	private int x_selectedItem = -1;	//ps:dev
	
	
	private float buyFullX = 0.71f;	// For main, folla credits button otherwise
	private float buyFullY = 0.022f;
	private float buyFullSizeX = 0.277f; // when below 2.5Mb nice textures...
	private float buyFullSizeY = 0.1f;

	private LevelList levelList;	// PS:REvisit

	void Start() {
		// Load level for
		GameController.InitializeMenu(GameController.targetMenu);

		// Remove unwanted android etc
		if (exitButtonAndroid != null) {
			// The exit button stays only on non-lite Android builds; otherwise the field is
			// nulled, so Get3DButton returns null for index 3 and no raycast hit can match it.
			if (GameController.liteVersion || Application.platform != RuntimePlatform.Android) {
				Destroy(exitButtonAndroid);
				exitButtonAndroid = null;
			}
		}
		
		// POS HACK
		levelList = GameController.GetLevelList();
		if (!levelList) {
			Debug.LogError("Android levellist not found!");
		}
		
		// Positions the exit android button to left and right border of screen
		float border = Screen.width * 0.01f;
		// The timeout caps each positioning loop at 100 steps of 0.5 units (50 units of travel),
		// so the loop still ends if the projected edge never reaches the border.
		int timeout = 100;// if faulty input, dont niflask
		Renderer tempRenderer = settingsButton.transform.GetChild(0).gameObject.renderer;
		Vector3 tempPos = Camera.main.WorldToScreenPoint(tempRenderer.bounds.min);
		// Moves the settings button left until the left edge of its child's renderer bounds,
		// projected to screen, is within the border; on an 800 px wide screen the border is 8 px.
		while (tempPos.x > border && timeout > 0) {
			settingsButton.transform.Translate(new Vector3(-0.5f, 0f, 0f));
			tempPos = Camera.main.WorldToScreenPoint(tempRenderer.bounds.min);
			timeout--;
		}
		
		// Align the credits button to exact same x as settingsbuttong for a nice touch
		Vector3 tempPos2 = creditsButton.transform.position;
		// Run after the settings loop, so the credits button takes its final x.
		tempPos2.x = settingsButton.transform.position.x;
		creditsButton.transform.position = tempPos2;
		
		if (exitButtonAndroid != null) {
			timeout = 100;// if faulty input, dont niflask		
			tempRenderer = exitButtonAndroid.transform.GetChild(0).gameObject.renderer;
			tempPos = Camera.main.WorldToScreenPoint(tempRenderer.bounds.max);
			// Mirrors the settings loop, moving the exit button right until its right bounds edge
			// reaches Screen.width minus the border.
			while (tempPos.x < Screen.width - border && timeout > 0) {
				exitButtonAndroid.transform.Translate(new Vector3(0.5f, 0f, 0f));
				tempPos = Camera.main.WorldToScreenPoint(tempRenderer.bounds.max);
				timeout--;
			}
		}
		
		// Remove the settings button for web playe
		if (Application.isWebPlayer) {
			Destroy(settingsButton);
			settingsButton = null;
		}
	}

	void OnEnable() {
		credits = false;
		settings = false;
		
		fadeIn = true;
		fadeOut = false;
		
		useGUILayout = false;
		skin = Resources.Load("DefaultSkin") as GUISkin;
		GUIHelper.AdjustFontSize(skin);
		
		GameController.GetSocialHUD().InitializeHUD(true, "Started playing AstroComet");
	}
		
	void Update() {
		// Controls for Xperia PLAY
		if (LevelList.isSonyXperia) {
			if (LevelList.isSlideOpen()) { // PSP Go
				XperiaControls();	
			} else {
				// Reset default
				ResetSelectedScale();
			}
		}
		
		
		// Temp to let miss(touch hit feature) present the eula when in menu
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			// While the Android EULA is shown, the early return also skips the fades and the quit
			// keys for that frame.
			if (Application.platform == RuntimePlatform.Android && EulaGUI.showEula) {
				return;
			}
			
			// Only the first touch counts, and only on its Ended phase, so a button fires on
			// release.
			if (Input.touchCount > 0) {
				Touch tempTouch = Input.GetTouch(0);
				
				// If at the end of the touchphase
				if (tempTouch.phase == TouchPhase.Ended) {
					CheckButtonsPress(tempTouch.position);
				}
			}
		} else {
			if (EulaGUI.showEula) return;
			
			// Standalone
			if (Input.GetMouseButtonUp(0)) {
				CheckButtonsPress(Input.mousePosition);
			}
		}
		
		
		// FadeIn only clears its flag; FadeOut finishes the menu switch in a single frame.
		if (fadeIn) {
			FadeIn();
		}
		if (fadeOut) {
			FadeOut();
		}
		
		if (LevelList.isSonyXperia) {
			if (Input.GetKeyUp("joystick button 3")) {
				RequestQuitApplication();
			}
			// Android only
			if (Input.GetKeyUp(KeyCode.Escape)) {
				RequestQuitApplication();
			}
		}	
	}
	
	private void RequestQuitApplication() {
		// The coroutine waits one frame and then checks the dialog flag again, so the quit
		// confirmation opens only if no confirm dialog has appeared in the meantime.
		if (levelList && !LevelList.confirmDialogVisible) {
			StartCoroutine("TimedQuitConfirmation");
		}
	}
	private IEnumerator TimedQuitConfirmation() {
		yield return null;
		if (levelList && !LevelList.confirmDialogVisible) {
			levelList.QuitWithConfirmation();
		}
	}
	
	private void LoadEpisodeSelectionScreen() {
		GameController.ActivateMenu(GameController.TargetMenu.Episodes);
	}
	
	private void LoadCreditsScreen() {
		GameController.ActivateMenu(GameController.TargetMenu.Credits);
	}
	
	private void LoadSettingsScreen() {
		GameController.ActivateMenu(GameController.TargetMenu.Settings);
	}
	
	private void CheckButtonsPress(Vector2 input) 
	{
		Ray ray = Camera.main.ScreenPointToRay(input);
		RaycastHit hit;
		
		// Rays reach 100 units, and every hit is dropped while a confirm dialog is visible. A hit
		// matches a button only when the collider is on the button object itself, not on the child
		// that Get3DButton scales.
		if (Physics.Raycast(ray, out hit, 100)) {
			if (LevelList.confirmDialogVisible) {
				return;
			}
			GameObject hitGo = hit.collider.gameObject;
				
			if (hitGo == episodeMenuButton) {
				GameController.PlayClick();
				MenuMover.menuDirection = MenuMover.MenuDirection.toEpisode;
				fadeOut = true;
			} else if (hitGo == creditsButton) {
				GameController.PlayClick();
				credits = true;
				MenuMover.menuDirection = MenuMover.MenuDirection.toCredits;
				fadeOut = true;
			} else if (hitGo == settingsButton) {
				GameController.PlayClick();
				settings = true;
				MenuMover.menuDirection = MenuMover.MenuDirection.toSettings;
				fadeOut = true;				
			} else if (hitGo == exitButtonAndroid) {
				GameController.PlayClick();
				RequestQuitApplication();
			}
		}
	}
	
	void OnGUI() {
		// The buy button is drawn only in the lite version with the EULA hidden; its rect is in
		// screen fractions, so a 1000x600 screen gives x 710, y 13.2, width 277 and height 60.
		if (!GameController.liteVersion || EulaGUI.showEula) return;
		
		// Buy button (Graintiy animation)
		if (GUI.Button(new Rect(Screen.width*buyFullX, Screen.height*buyFullY, Screen.width*buyFullSizeX, Screen.height*buyFullSizeY), string.Empty, skin.GetStyle("BuyFullButton"))) {		
			OpenWebsiteLink();
		}
	}
	
	/// <summary>
	/// The web player calls the page's BuyGame function; other platforms open a store or website
	/// link.
	/// </summary>
	private void OpenWebsiteLink() {
		if (Application.isWebPlayer) {
			Application.ExternalCall("BuyGame");
		} else if (Application.platform == RuntimePlatform.Android) {
			Application.OpenURL("https://market.android.com/details?id=YOUR_APP_ID");
		} else {
			Application.OpenURL("http://www.game.example");
		}
	}
	
	private void FadeIn() {
		fadeIn = false;
	}
	
	private void FadeOut() {
		// Credits is checked before settings; with both flags false, the episode menu opens.
		if (credits) {
			LoadCreditsScreen();
		} else if (settings) {
			LoadSettingsScreen();
		} else {
			LoadEpisodeSelectionScreen();
		}
		enabled = false;
	}
	
	private int x_lastSelectedItem = 0;	//ps:xperia
	private void XperiaControls() {
		if (!fadeOut && !LevelList.confirmDialogVisible) {
			
			// Horisontal
			if (Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.DownArrow)) {
				x_selectedItem++;
				if (x_selectedItem > 3) {
					x_selectedItem = 0;
				}
			} else if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.UpArrow)) {
				x_selectedItem--;
				if (x_selectedItem < 0) {
					x_selectedItem = 3; 
				}
			}
		
			// Scale it
			if (x_selectedItem != x_lastSelectedItem) {
				GameObject go = Get3DButton(x_selectedItem);
				GameObject go2 = Get3DButton(x_lastSelectedItem);
				
				if (go != null) {
					if (x_selectedItem != 0) {
						go.transform.localScale = Vector3.one * 1.25f;
					} else {
						go.transform.localScale = Vector3.one * 1.1f;
					}
				}
				if (go2 != null) {
					go2.transform.localScale = Vector3.one;
				}
				
				x_lastSelectedItem = x_selectedItem;
			}
	
			
			// Pre-select if down there
			if (x_selectedItem == -1) {
				x_selectedItem = 0;
				GameObject go = Get3DButton(x_selectedItem);
				if (go != null) {
					go.transform.localScale = Vector3.one * 1.1f; // Different scale on this one!!
				}
			}
			// Button a for hit
			if (Input.GetKeyUp("joystick button 0")) {
				// The click sounds for any index, but only cases 0 to 2 start a fade; case 3 asks
				// to quit instead.
				GameController.PlayClick();
				switch(x_selectedItem) {
					case 0:
						MenuMover.menuDirection = MenuMover.MenuDirection.toEpisode;
						fadeOut = true;
					break;
					case 1:
						settings = true;
						MenuMover.menuDirection = MenuMover.MenuDirection.toSettings;
						fadeOut = true;	
					break;
					case 2:
						credits = true;
						MenuMover.menuDirection = MenuMover.MenuDirection.toCredits;
						fadeOut = true;
					break;
					case 3:
						RequestQuitApplication();
					break;
					default:
					break;
				}
			}
		}
	}
	private void ResetSelectedScale() {
		// Restores the highlighted button and sets -1, so the next keypad frame preselects button
		// 0 again.
		if (x_selectedItem != -1) {
			GameObject go = Get3DButton(x_selectedItem);
			if (go != null) {
				go.transform.localScale = Vector3.one;
			}
			x_selectedItem = -1;
		}
	}
	
	/// <summary>
	/// Returns the child that gets scaled. Index 3 gives null once the exit button is destroyed,
	/// and any index outside 0 to 3 gives null.
	/// </summary>
	private GameObject Get3DButton(int i) {
		switch(i) {
			case 0:
				return episodeMenuButton.transform.GetChild(0).gameObject;
			case 1:
				return settingsButton.transform.GetChild(0).gameObject;
			case 2:
				return creditsButton.transform.GetChild(0).gameObject;
			case 3:
				return exitButtonAndroid != null ? exitButtonAndroid.transform.GetChild(0).gameObject : null;
			default:
			break;
		}
		return null;
	}
}
