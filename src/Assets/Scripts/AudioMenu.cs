/*
 * Runs the audio options screen with immediate-mode GUI: a sound toggle, a clear-saved-data button
 * guarded by a yes/no dialog, and a back button. A private State decides what OnGUI draws. It
 * starts as Hidden, turns to Menu two seconds after FadeIn schedules it, and goes back to Hidden
 * during the fade-out. On Sony Xperia devices with the slide open, Update also drives the same
 * actions from arrow keys and joystick buttons, using selectedItem and yesButtonSelected to mark
 * the highlighted control. Going back sets alpha to 1, and Update then counts it down before
 * handing control to the main menu and disabling this component.
 */
using UnityEngine;

#pragma warning disable 618

public class AudioMenu : MonoBehaviour {
	private bool fadeIn = true;
	
	/// <summary>
	/// Runs each time the menu is enabled. It re-arms the one-shot FadeIn, clears alpha so no
	/// fade-out carries over, and loads the skin and font that OnGUI draws with. The mute style is
	/// chosen here and again in every OnGUI frame, so the icon follows LCSceneBase.SoundsEnabled.
	/// </summary>
	private void OnEnable() {
		GameController.GetSocialHUD().HideButtons();
		
		fadeIn = true;
		alpha = 0;
		
		useGUILayout = false;
		
		skin = Resources.Load("DefaultSkin") as GUISkin;
		
		GUIHelper.AdjustFontSize(skin);
		font = GUIHelper.FetchFont();
		
		if (LCSceneBase.SoundsEnabled) {
			muteStyle = skin.GetStyle("MuteButton");
		}
		else {
			muteStyle = skin.GetStyle("UnMuteButton");
		}
		
		// The dialog background is the ConfirmBackground style's normal-state texture, drawn
		// behind the yes/no buttons.
		dialogTexture = skin.GetStyle("ConfirmBackground").normal.background;
	}
	
	// Update is called once per frame
	private void Update () {
		// Keyboard and joystick navigation runs only on Xperia devices. The slide check gates the
		// arrow and joystick keys, while Escape works whether the slide is open or not.
		if (LevelList.isSonyXperia) {
			if (state == State.ConfirmClearData) {
				if (LevelList.isSlideOpen()) {
					// With only two dialog buttons, Left and Right both just flip the selection.
					if (Input.GetKeyUp(KeyCode.LeftArrow)) {
						yesButtonSelected = !yesButtonSelected;
					}
					
					if (Input.GetKeyUp(KeyCode.RightArrow)) {
						yesButtonSelected = !yesButtonSelected;
					}
					
					// Joystick button 0 confirms the highlighted choice and joystick button 3
					// cancels; either way the dialog closes back to Menu.
					if (Input.GetKeyUp("joystick button 0")) {
						if (yesButtonSelected) {
							ClearData();
							state = State.Menu;
						}
						else {
							state = State.Menu;	
						}
					}
					
					if (Input.GetKeyUp("joystick button 3")) {
						state = State.Menu;
					}
				}
				if (Input.GetKeyUp(KeyCode.Escape)) {
					state = State.Menu;
				}
			}
			else if (state == State.Menu) {
				if (LevelList.isSlideOpen()) {
					// selectedItem wraps over three controls: 0 is the sound toggle, 1 is clear
					// data and 2 is back. From 0, Up gives -1, which wraps to 2.
					if (Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.LeftArrow)) {
						selectedItem--;
						if (selectedItem < 0) selectedItem = 2;
					}
					
					if (Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.RightArrow)) {
						selectedItem++;
						if (selectedItem > 2) selectedItem = 0;
					}
					
					if (Input.GetKeyUp("joystick button 0")) {
						switch(selectedItem) {
							case 0:
								ToggleSounds();
								break;
							case 1:
								ConfirmClearData();
								break;
							case 2:
								BackToMainMenu();
								break;
							default:
								break;
						}
					}
					if (Input.GetKeyUp("joystick button 3")) {
						BackToMainMenu();
					}
				}
				if (Input.GetKeyUp(KeyCode.Escape)) {
					BackToMainMenu();
				}
			}
		}
		
		// fadeIn is true only for the first Update after OnEnable, so the delayed switch to Menu
		// is scheduled once per enable.
		if (fadeIn) {
			FadeIn();
		}
		
		// alpha is above zero only after BackToMainMenu sets it to 1, so FadeOut runs every frame
		// from then until the fade ends.
		if (alpha > 0.0f) {
			 FadeOut();
		}
	}
	
	private void FadeIn() {
		fadeIn = false;
		// The string must match the method name ButtonInvoke. Until Unity calls it two seconds
		// later, state keeps its previous value, Hidden after a fade-out, so nothing is drawn.
		Invoke("ButtonInvoke", 2.0f);
	}
	
	private void ButtonInvoke() {
		// Cancels any other pending calls of itself, so a second schedule from a quick re-enable
		// does not flip state again later.
		CancelInvoke("ButtonInvoke");
		state = State.Menu;
	}
	
	private void FadeOut() {
		// Hiding first stops OnGUI from drawing and stops the Xperia input, because Update only
		// reacts in Menu or ConfirmClearData.
		state = State.Hidden;
		
		// fade out
		alpha -= SCREEN_FADE_SPEED * Time.deltaTime;
		
		// check if fade complete
		if (alpha <= 0) {
			// At 3 per second, alpha falls from 1 to 0 in about a third of a second. At 60 frames
			// per second it drops 0.05 a frame and ends after 20 frames, after which the main menu
			// takes over and this component stops updating.
			GameController.ActivateMenu(GameController.TargetMenu.Main);
			enabled = false;
		}
	}
	
	/// <summary>
	/// selectionScale is how much the highlighted control grows; buttonScale is set again for each
	/// button in OnGUI.
	/// </summary>
	private float selectionScale = 1.2f, buttonScale = 1.0f;
	private int selectedItem = 0;
	
	private void OnGUI() {
		if (state == State.Hidden) return;
		if (LevelList.confirmDialogVisible) return;
		
		if (state == State.Menu) {
			Color temp = GUI.contentColor;
			GUI.contentColor = Color.black;
			
			// The font and content colour are saved here and restored at the end of the branch,
			// because GUI.skin is shared global GUI state.
			Font oldFont = GUI.skin.font;
			
			GUIHelper.AdjustFontSize(GUI.skin);

			if (LCSceneBase.SoundsEnabled) {
				muteStyle = skin.GetStyle("MuteButton");
			}
			else {
				muteStyle = skin.GetStyle("UnMuteButton");
			}
			
			// Button sizes come from Screen.width alone, so the square buttons stay square on any
			// aspect ratio.
			float size = 0.15f * Screen.width;
			if (selectedItem == 0 && LevelList.isSlideOpen()) {
				buttonScale = selectionScale;
			}
			else {
				buttonScale = 1.0f;
			}
			
			// A scaled button is shifted vertically by size * (1 - scale) * 0.5 so it grows about
			// its centre. With size 100 and scale 1.2 the button is 120 high and starts 10 higher.
			if (GUI.Button(new Rect(0.5f * Screen.width - size * 0.25f + size * (1.0f - buttonScale) * 0.25f, 0.15f * Screen.height + size * (1.0f - buttonScale) * 0.5f, size * buttonScale, size * buttonScale), string.Empty, muteStyle)) {
				ToggleSounds();
			}
			float width = 0.3f * Screen.width;
			float height = 0.15f * Screen.width;
			
			if (selectedItem == 1 && LevelList.isSlideOpen()) {
				GUIHelper.AdjustMediumFont(GUI.skin);
				buttonScale = selectionScale;
			}
			else {
				GUIHelper.AdjustFontSize(GUI.skin);
				buttonScale = 1.0f;
			}
			
			if (GUI.Button(new Rect(0.5f * Screen.width - width * 0.5f + width * (1.0f - buttonScale) * 0.5f, 0.5f * Screen.height + height * (1.0f - buttonScale) * 0.5f, width * buttonScale, height * buttonScale), "Clear saved data", skin.GetStyle("ClearDataButton"))) {
				ConfirmClearData();
			}
			
			if (selectedItem == 2 && LevelList.isSlideOpen()) {
				buttonScale = selectionScale;
			}
			else {
				buttonScale = 1.0f;
			}
			
			float size2 = 0.1f * Screen.width;
			if (GUI.Button(new Rect(0.85f * Screen.width + size2 * (1.0f - buttonScale) * 0.5f, 0.8f * Screen.height + size2 * (1.0f - buttonScale) * 0.5f, size2 * buttonScale, size2 * buttonScale), string.Empty, skin.GetStyle("StartButton"))) {
				BackToMainMenu();
			}
			
			GUI.skin.font = oldFont;
			GUI.contentColor = temp;
		}
		else if (state == State.ConfirmClearData) {
			GUI.skin = skin;
			Font oldFont = GUI.skin.font;
			
			Color temp = GUI.contentColor;
			GUI.contentColor = Color.black;
			
			if (font != null) GUIHelper.AdjustFontSize(skin);
			skin.font = GUIHelper.FetchFont();
			
			float dialogHeight = Screen.height * 0.4f;
			float dialogWidth = Screen.width * 0.6f;
			dialogRect = new Rect(Screen.width * 0.5f - dialogWidth * 0.5f, Screen.height * 0.5f - dialogHeight * 0.5f, dialogWidth, dialogHeight);
			
			GUI.DrawTexture(dialogRect, dialogTexture);
			
			float buttonPadding = Screen.height * 0.025f;
			float buttonHeight = Screen.height * 0.2f;
			// Three paddings and two buttons fill the dialog width exactly: 3p + 2(w/2 - 1.5p) =
			// w. With w 600 and p 20, each button is 270 wide.
			float buttonWidth = dialogRect.width * 0.5f - buttonPadding * 1.5f;
			
			// The huge font applies only to the next button drawn, and AdjustFontSize after each
			// button resets it, so only the highlighted one of No and Yes is enlarged.
			if (!yesButtonSelected && LevelList.isSlideOpen()) {
				GUIHelper.AdjustHugeFont(skin);
			}
			
			Rect btn1Rect = new Rect(dialogRect.x + buttonPadding, dialogRect.yMax - buttonPadding * 0.5f - buttonHeight, buttonWidth, buttonHeight);
			Rect btn2Rect = new Rect(dialogRect.x + buttonPadding * 2.0f + buttonWidth, dialogRect.yMax - buttonPadding * 0.5f - buttonHeight, buttonWidth, buttonHeight);
			if (GUI.Button(btn1Rect, "No", skin.GetStyle("ConfirmButton"))) {
				state = State.Menu;
			}
			
			GUIHelper.AdjustFontSize(skin);
			
			if (yesButtonSelected && LevelList.isSlideOpen()) {
				GUIHelper.AdjustHugeFont(skin);
			}
			
			if (GUI.Button(btn2Rect, "Yes", skin.GetStyle("ConfirmButton"))) {
				ClearData();
				state = State.Menu;
			}
			
			GUIHelper.AdjustFontSize(skin);
			
			Vector2 messageSize = GUIHelper.CalculateLabelSize(confirmMessage);
			
			// The message is centred horizontally in the dialog and vertically in the space
			// between the dialog's top and the top of the buttons.
			GUI.Label(new Rect(dialogRect.x + dialogRect.width * 0.5f - messageSize.x * 0.5f, dialogRect.y + ((btn2Rect.yMin - dialogRect.yMin) * 0.5f) - messageSize.y * 0.5f, messageSize.x, messageSize.y), confirmMessage);
			
			GUI.skin.font = oldFont;
			GUI.contentColor = temp;
		}
	}
	
	private void ClearData() {
		// Removes every key stored through PlayerPrefs. On iPhone, ConfirmEULA is then called on
		// the main camera's EulaGUI, if that component exists.
		PlayerPrefs.DeleteAll();
		
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			EulaGUI eulaGUI = Camera.main.GetComponent<EulaGUI>();
			if (eulaGUI) {
				eulaGUI.ConfirmEULA();
			}
		}
	}
	
	private void ToggleSounds() {
		GameController.PlayClick();
		
		if (LCSceneBase.SoundsEnabled) {
			// SendMessage calls the named method on every component of the main camera's
			// GameObject. The icon changes on the next OnGUI, which re-reads SoundsEnabled.
			Camera.main.SendMessage("DisableSounds");
		}
		else {
			Camera.main.SendMessage("EnableSounds");
		}
	}
	
	private void ConfirmClearData() {
		GameController.PlayClick();
		state = State.ConfirmClearData;
	}
	
	/// <summary>
	/// Only starts the transition: Update sees alpha at 1 and FadeOut does the rest.
	/// MenuMover.menuDirection is set at the same time.
	/// </summary>
	private void BackToMainMenu() {
		GameController.PlayClick();
		alpha = 1.0f;
		MenuMover.menuDirection = MenuMover.MenuDirection.toMain;
	}
	
	private const float SCREEN_FADE_SPEED = 3.0f;
	
	private GUISkin skin;
	private float alpha = 0.0f;
	
	private bool visible = false;
	private Font font;
	private GUIStyle muteStyle;
	
	private State state;
	
	private enum State {
		Hidden,
		Menu,
		ConfirmClearData
	}
	
	private Texture2D dialogTexture;
	string confirmMessage = "Do you really want to clear all data?";
	
	private Rect dialogRect;
	
	/// <summary>
	/// The dialog button the Xperia keys highlight. It is not reset when the dialog opens, so the
	/// last choice is kept; it starts false, which selects No.
	/// </summary>
	private bool yesButtonSelected;
}
