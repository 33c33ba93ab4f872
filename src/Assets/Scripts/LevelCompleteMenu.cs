/*
 * Runs the end-of-level overlay for both a finished and a failed level. ShowLevelCompleteMenu or
 * ShowLevelFailedMenu, both reached by message, put the menu into a fade state. DrawGUI uses GUI
 * calls, so it has to run during a GUI pass. Each call it darkens the screen and then moves on to
 * Complete or Failed. From Complete, IncreaseVisibleStars runs on a timer until all stars are
 * shown, and ShowButtons then adds the buttons. Clicks, or joystick input read in Update, lead to
 * restart, next level, skip or the level menu, which hide the menu and tell other components by
 * SendMessage or BroadcastMessage.
 */
using UnityEngine;
using System.Globalization;

public class LevelCompleteMenu : MonoBehaviour
{
	//hide menu when game starts running
	public enum State
	{
		/// <summary>
		/// Hidden makes DrawGUI return at once. The FadeTo states raise the overlay alpha each GUI
		/// pass. Only the WithButtons states draw buttons or react to keys in Update.
		/// </summary>
		Hidden,
		FadeToComplete,
		Complete,
		CompleteWithButtons,
		FadeToFailed,
		Failed,
		FailedWithButtons,
		FadeToMenu
	}
	
	private State state = State.Hidden;
	
	//initialize variables
	private GUISkin skin;
	
	private float menuButtonSize;
	private float menuButtonMargin;
	private float menuPosY;
	private float labelPosY;
	private float titlePosY;
	private float labelMargin;
	
	private LevelList levelList;
	
	private Texture2D starFullIcon;
	private Texture2D starEmptyIcon;
	/// <summary>
	/// Star count from GameRules.LevelStars. The value 4 still shows three icons but turns on the
	/// extra effects and sounds.
	/// </summary>
	private int stars = 0;
	
	/// <summary>
	/// Raised by one on each IncreaseVisibleStars call until it equals stars.
	/// </summary>
	private int starsVisible = 0;
	private float starSize;
	private float starPosY;
	private float starSizeOrig;
	
	/// <summary>
	/// Seconds between star reveals, used both as first delay and as repeat rate.
	/// </summary>
	private float starTime = 0.35f;
	
	/// <summary>
	/// Overlay alpha where the complete and failed fades stop. At fadeSpeed 0.5 per second, going
	/// from 0 to 0.7 takes 1.4 seconds. The fade to the menu runs on to 1, which takes 2 seconds.
	/// </summary>
	private float fadeTarget = 0.7f;
	private float fadeSpeed = 0.5f;
	private float fadeAlpha = 0;
	
	private Texture2D fadeTexture;
	
	private float buttonAppearDelay = 1.0f;
	
	private bool newRecord = false;
	
	/// <summary>
	/// Set by HandleRestart and GoToNextLevel so that star sounds and fanfares queued by timers
	/// stay silent once the level is leaving.
	/// </summary>
	private bool loadLevel = false;
	
	/// <summary>
	/// Read from DataStorage each time the failed menu opens. It sets both the skip label and the
	/// skip limit.
	/// </summary>
	private int skippedLevels = 0;
	
	private GameObject movingStarsEffect = null;
	
	private GameObject sparkleEffect = null;
	
	private GameObject confettiEffect = null;
	
	/// <summary>
	/// Lets confetti start only once, because DrawGUI runs every GUI pass while the menu is shown.
	/// </summary>
	private bool confettiGO = false;
	
	//controllerSupport
	private bool newRecordFade = false;
	/// <summary>
	/// Alpha of the second text line. It rises by 2 per second, so the text is fully visible after
	/// half a second, and ChangeText resets it to 0.
	/// </summary>
	private float newRecordFadeAlpha = 0;
	
	private bool keyboardControlsEnabled = false;
	/// <summary>
	/// Focused button for joystick control: 2 is the left button, 1 the middle and 0 the right, in
	/// both the complete and the failed layout.
	/// </summary>
	private int selectedItem = 0;
	/// <summary>
	/// Skin style names for the buttons: 0 level menu, 1 restart, 2 next level, 3 skip.
	/// </summary>
	private string[] buttonsTable = new string[4];
	/// <summary>
	/// Focused button is drawn 20% larger, but only while LevelList.isSlideOpen() is true.
	/// </summary>
	private float selectionScale = 1.2f;
	private float buttonScale = 1.0f;
	
	void Start ()
	{
		//Init
		useGUILayout = false;
		
		skin = Resources.Load("DefaultSkin") as GUISkin;
		GUIHelper.AdjustFontSize(skin);

		// Buttons are squares sized from screen width. At 1280 px wide, a button is 256 px and the
		// margin is 64 px.
		menuButtonSize = 0.2f * Screen.width;
		menuButtonMargin = 0.05f * Screen.width;
		
		//screenPos
		menuPosY = Screen.height - menuButtonSize * 1.22f;
		labelPosY = 0.1f * Screen.height;
		titlePosY = 0.03f * Screen.height;
		labelMargin = 0.1f * Screen.height;
		
		starFullIcon = Resources.Load("Textures/star_full") as Texture2D;
		starEmptyIcon = Resources.Load("Textures/star_empty") as Texture2D;
		
		levelList = GameController.GetLevelList();
		
		starSize = Screen.height * 0.15f;
		starSizeOrig = starSize;
		// Star row top lies 0.75 star sizes above mid-height. At 720 px high a star is 108 px and
		// the top is at 279.
		starPosY = 0.5f * Screen.height - starSize * 0.75f;
		
		// A 1x1 texture stretched over the whole screen as the darkening overlay. The fade
		// branches of DrawGUI rewrite its pixel alpha.
		fadeTexture = new Texture2D(1,1);
		fadeTexture.SetPixel(0, 0, Color.black);
		fadeTexture.Apply();
		
		// Low-resolution devices use a separate set of button styles.
		if(LevelList.isLowResDevice)
		{
			buttonsTable[0] = "LevelMenuButtonLow";
			buttonsTable[1] = "RestartButtonLow";
			buttonsTable[2] = "StartButtonLow";
			buttonsTable[3] = "SkipButtonLow";
		}
		else
		{
			buttonsTable[0] = "LevelMenuButton";
			buttonsTable[1] = "RestartButton";
			buttonsTable[2] = "StartButton";
			buttonsTable[3] = "SkipButton";
		}
		
		// Update reads keys only when this flag is set.
		if(LevelList.isSonyXperia)
		{
			keyboardControlsEnabled = true;
		}
	}
	
	void Update()
	{
		if(!keyboardControlsEnabled)
		{
			return;
		}
		
		// Input is read only once buttons are on screen.
		if(state == State.CompleteWithButtons || state == State.FailedWithButtons)
		{
			// Left arrow raises the index, which moves focus left because 2 is the leftmost
			// button, and wraps from 2 back to 0.
			if(Input.GetKeyUp(KeyCode.LeftArrow))
			{
				selectedItem++;
				if(selectedItem > 2)
				{
					selectedItem = 0;
				}
			}
			
			if(Input.GetKeyUp(KeyCode.RightArrow))
			{
				selectedItem--;
				if(selectedItem < 0)
				{
					selectedItem = 2;
				}
			}
			
			// Button 0 fires the focused button. The action depends on the layout, because the
			// failed menu puts skip, level menu and restart where the complete menu has level
			// menu, restart and next.
			if(Input.GetKeyUp("joystick button 0"))
			{
				bool complete = true;
				if(state == State.FailedWithButtons)
				{
					complete = false;
				}
				
				switch(selectedItem)
				{
				case 0:
					if(complete)
					{
						GoToNextLevel();
					}
					else
					{
						HandleRestartAfterFail();
					}
					break;
				case 1:
					if(complete)
					{
						HandleRestart();
					}
					else
					{
						OpenLevelMenu();
					}
					break;
				case 2:
					if(complete)
					{
						OpenLevelMenu();
					}
					else
					{
						SkipLevel();
					}
					break;
				}
			}
			
			// Shortcut key: next level after a win, level menu after a failure.
			if(Input.GetKeyUp("joystick button 3"))
			{
				bool complete = true;
				if(state == State.FailedWithButtons)
				{
					complete = false;
				}
				
				if(complete)
				{
					GoToNextLevel();
				}
				else
				{
					OpenLevelMenu();
				}
			}
			
		}
	}
	
	public void DrawGUI()
	{
		//manage states
		if(state == State.Hidden)
		{
			return;
		}
		
		//is level select menu open?
		if(LevelList.confirmDialogVisible)
		{
			return;
		}
		
		//save color
		Color origColor = GUI.color;
		
		//darkening overlay (the fade to menu draws its own)
		if(state != State.FadeToMenu)
		{
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
		}
		
		if(state == State.Complete || state == State.CompleteWithButtons)
		{
			if(levelList)
			{
				GUI.color = Color.white;
				GUIHelper.AdjustHugeFont(GUI.skin);
				string labelText = levelList.GetCurrentLevelName() + " complete!";
				Vector2 labelSize = GUIHelper.CalculateLabelSize(labelText);
				Rect text1Pos = new Rect(
					(Screen.width / 2f) - (labelSize.x / 2), 
					titlePosY,
					labelSize.x,
					labelSize.y);
				GUIHelper.drawBlackTextOutLinesForLabel(labelText, text1Pos);
				GUI.Label(text1Pos, labelText);
				
				string text2 = string.Empty;
				GUI.color = Color.white;
				
				// With a new record, ChangeText fires every 3 seconds and swaps the second line
				// between the record text and the bounce count. The IsInvoking check stops the
				// timer from being restarted on every GUI pass.
				if(newRecord)
				{
					if(!IsInvoking("ChangeText"))
					{
						InvokeRepeating("ChangeText", 3, 3);
					}
					
					text2 += "NEW RECORD!";
				}
				
				if(movingStarsEffect)
				{
					movingStarsEffect.renderer.enabled = true;
				}
				
				if(sparkleEffect)
				{
					sparkleEffect.renderer.enabled = true;
				}
				
				// Confetti starts once and is stopped five seconds later by StopConfettiEffect.
				if(confettiEffect && !confettiGO)
				{
					confettiGO = true;
					
					confettiEffect.renderer.enabled = true;
					confettiEffect.GetComponent<ParticleEmitter>().emit = true;
					
					Invoke("StopConfettiEffect", 5);
				}
				
				Rect text2Pos;
				if(newRecordFade)
				{
					// Each swap to a text starts it at alpha 0. Clamp01 limits the drawn alpha to
					// 1 while the field keeps growing. At 60 fps the step is about 0.033 per
					// frame.
					newRecordFadeAlpha += 2.0f * Time.deltaTime;
					GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, Mathf.Clamp01(newRecordFadeAlpha));
					labelSize = GUIHelper.CalculateLabelSize(text2);
					text2Pos = new Rect(
						(Screen.width / 2f) - (labelSize.x / 2), 
						labelPosY + labelMargin * 1.5f,
						labelSize.x,
						labelSize.y);
					
					GUIHelper.drawBlackTextOutLinesForLabel(text2, text2Pos);
					GUI.Label(text2Pos, text2);
				}
				else
				{
					// Without a new record, newRecordFade stays false, so the bounce count fades
					// in once and stays.
					newRecordFadeAlpha += 2.0f * Time.deltaTime;
					GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, Mathf.Clamp01(newRecordFadeAlpha));
					string bouncesString = Ball.HitCount.ToString(CultureInfo.InvariantCulture) + " bounces";
					labelSize = GUIHelper.CalculateLabelSize(bouncesString);
					text2Pos = new Rect(
						(Screen.width / 2f) - (labelSize.x / 2), 
						labelPosY + labelMargin * 1.5f,
						labelSize.x,
						labelSize.y);
					
					GUIHelper.drawBlackTextOutLinesForLabel(bouncesString, text2Pos);
					GUI.Label(text2Pos, bouncesString);
				}
				
				GUI.color = origColor;
				
				// IncreaseVisibleStars enlarges stars to 1.15 times their size, and they shrink
				// back at 40 px per second. At 108 px they grow by 16.2 px, and the pulse ends
				// after about 0.4 seconds.
				if(starSize > starSizeOrig)
				{
					starSize -= Time.deltaTime * 40;
				}
				else
				{
					starSize = starSizeOrig;
				}
				
				Color tempColor = GUI.color;
				// A four-star result still has three icons, so the first reveal fills none and
				// later reveals fill 1, 2 and then 3. For example, stars 4 and starsVisible 1
				// draws 0 full icons.
				int extraStar = (stars == 4) ? 1 : 0;
				switch(starsVisible)
				{
				case 1:
					DrawStars(tempColor, 1 - extraStar);
					break;
				case 2:
					DrawStars(tempColor, 2 - extraStar);
					break;
				case 3:
					DrawStars(tempColor, 3 - extraStar);
					break;
				case 4:
					DrawStars(tempColor, 3);
					break;
				default:
					DrawStars(tempColor, 0);
					break;
				}
				
				GUI.color = tempColor;
				
				// Buttons from left to right: level menu, restart, next level. The focused one
				// grows, and its y moves up by half of the growth so it stays centred on the row.
				// Text is empty because the style gives the image.
				if(state == State.CompleteWithButtons)
				{
					if(selectedItem == 2 && LevelList.isSlideOpen())
					{
						buttonScale = selectionScale;
					}
					else
					{
						buttonScale = 1.0f;
					}
					if(GUI.Button(
						new Rect(
						(Screen.width / 2f) - (menuButtonSize * buttonScale / 2) - menuButtonMargin - (menuButtonSize * 1.0f - buttonScale),
						menuPosY + ( 1.0f - buttonScale ) * menuButtonSize / 2.0f,
						menuButtonSize * buttonScale,
						menuButtonSize * buttonScale),
						string.Empty,
						skin.GetStyle(buttonsTable[0])))
					{
						OpenLevelMenu();
					}
					if(selectedItem == 1 && LevelList.isSlideOpen())
					{
						buttonScale = selectionScale;
					}
					else
					{
						buttonScale = 1.0f;
					}
					if(GUI.Button(
						new Rect(
						(Screen.width / 2f) - (menuButtonSize * buttonScale / 2),
						menuPosY + ( 1.0f - buttonScale ) * menuButtonSize / 2.0f,
						menuButtonSize * buttonScale,
						menuButtonSize * buttonScale),
						string.Empty,
						skin.GetStyle(buttonsTable[1])))
					{
						HandleRestart();
					}
					if(selectedItem == 0 && LevelList.isSlideOpen())
					{
						buttonScale = selectionScale;
					}
					else
					{
						buttonScale = 1.0f;
					}
					if(GUI.Button(
						new Rect(
						(Screen.width / 2f) + ( menuButtonSize * buttonScale / 2 ) + menuButtonMargin + ( ( 1.0f - buttonScale ) * menuButtonSize),
						menuPosY + ( 1.0f - buttonScale ) * menuButtonSize / 2.0f,
						menuButtonSize * buttonScale,
						menuButtonSize * buttonScale),
						string.Empty,
						skin.GetStyle(buttonsTable[2])))
					{
						GoToNextLevel();
					}
				}
			}
		}
		else if(state == State.Failed || state == State.FailedWithButtons)
		{
			GUI.color = Color.white;
			
			GUIHelper.AdjustHugeFont(GUI.skin);
			string name = levelList.GetCurrentLevelName() + " failed";
			Vector2 labelSize = GUIHelper.CalculateLabelSize(name);
			Rect nameLabelRect = new Rect
				(
					(Screen.width / 2f) - (labelSize.x / 2), 
					titlePosY,
					labelSize.x,
					labelSize.y
				);
						
			GUIHelper.drawBlackTextOutLinesForLabel(name, nameLabelRect);
			GUI.Label(nameLabelRect, name);
			
			if(state == State.FailedWithButtons)
			{
				string skipMessage = null;
				// The last level cannot be skipped. The skip button is drawn at 0.4 alpha with a
				// message, and SkipLevel also refuses this level.
				if(levelList.currentLevel == 14)
				{
					//skip button disabled message
					skipMessage = "Cannot skip final level";
					GUI.color = new Color(1.0f, 1.0f, 1.0f, 0.4f);
				}
				
				if(selectedItem == 2 && LevelList.isSlideOpen())
				{
					buttonScale = selectionScale;
				}
				else
				{
					buttonScale = 1.0f;
				}
				// Failed layout from left to right: skip, level menu, restart.
				if(GUI.Button(
					new Rect(
					(Screen.width / 2f) - (menuButtonSize * buttonScale / 2) - menuButtonMargin - (menuButtonSize * 1.0f - buttonScale),
					menuPosY + ( 1.0f - buttonScale ) * menuButtonSize / 2.0f,
					menuButtonSize * buttonScale,
					menuButtonSize * buttonScale),
					string.Empty,
					skin.GetStyle(buttonsTable[3])))
				{
					SkipLevel();
				}
				// With maxSkipped 3 and one level already skipped this shows "2 skips left". A
				// count of 1 gives "1 skip left".
				int skipsLeft = GameController.maxSkipped - skippedLevels;
				
				GUIHelper.AdjustFontSize(GUI.skin);
				if(skipMessage == null)
				{
					skipMessage = skipsLeft + " skip" + ((skipsLeft == 1) ? string.Empty : "s") + " left";
				}
				
				Vector2 skipLabelSize = GUIHelper.CalculateLabelSize(skipMessage);
				// The label is centred one button size plus a margin left of centre, about under
				// the skip button, just below the row. The next check pulls it back on screen if
				// it would run past the bottom.
				Rect skipLabelRect = new Rect
					(
						(Screen.width / 2f) - (menuButtonSize) - (menuButtonMargin) - (skipLabelSize.x / 2), 
						menuPosY + (menuButtonSize),
						skipLabelSize.x,
						skipLabelSize.y
					);
				
				if(skipLabelRect.y + skipLabelRect.height > Screen.height)
				{
					skipLabelRect.y = Screen.height - skipLabelRect.height;
				}
				
				// Black for the label only. The colour is reset right after, which also ends the
				// 0.4 alpha set for the skip button.
				GUI.color = Color.black;
				GUI.Label(skipLabelRect, skipMessage);
				GUI.color = origColor;
				
				if(selectedItem == 1 && LevelList.isSlideOpen())
				{
					buttonScale = selectionScale;
				}
				else
				{
					buttonScale = 1.0f;
				}
				if(GUI.Button(
					new Rect(
					(Screen.width / 2f) - (menuButtonSize * buttonScale / 2),
					menuPosY + ( 1.0f - buttonScale ) * menuButtonSize / 2.0f,
					menuButtonSize * buttonScale,
					menuButtonSize * buttonScale),
					string.Empty,
					skin.GetStyle(buttonsTable[0])))
				{
					OpenLevelMenu();
				}
				
				if(selectedItem == 0 && LevelList.isSlideOpen())
				{
					buttonScale = selectionScale;
				}
				else
				{
					buttonScale = 1.0f;
				}
				if(GUI.Button(
					new Rect(
					(Screen.width / 2f) + ( menuButtonSize * buttonScale / 2 ) + menuButtonMargin + ( ( 1.0f - buttonScale ) * menuButtonSize),
					menuPosY + ( 1.0f - buttonScale ) * menuButtonSize / 2.0f,
					menuButtonSize * buttonScale,
					menuButtonSize * buttonScale),
					string.Empty,
					skin.GetStyle(buttonsTable[1])))
				{
					HandleRestartAfterFail();
				}
			}
			
			GUI.color = origColor;
		}
		else if(state == State.FadeToComplete || state == State.FadeToFailed)
		{
			// Alpha rises at fadeSpeed per second. Clamp returns exactly fadeTarget once it is
			// passed, so the equality test below is met.
			fadeAlpha += Time.deltaTime * fadeSpeed;
			fadeAlpha = Mathf.Clamp(fadeAlpha, 0, fadeTarget);
			Color targetColor = new Color(0.0f, 0.0f, 0.0f, fadeAlpha);
			fadeTexture.SetPixel(0, 0, targetColor);
			fadeTexture.Apply();
			
			if(fadeAlpha == fadeTarget)
			{
				if(state == State.FadeToComplete)
				{
					// A win starts the star reveal, which shows the buttons when it ends. A
					// failure shows the buttons after a fixed delay.
					InvokeRepeating("IncreaseVisibleStars", starTime, starTime);
					state = State.Complete;
				}
				else if(state == State.FadeToFailed)
				{
					state = State.Failed;
					Invoke("ShowButtons", buttonAppearDelay);
				}
			}
		}
		else if(state == State.FadeToMenu)
		{
			// Fades to fully black, then asks GameController to show the in-game level menu.
			fadeAlpha += Time.deltaTime * fadeSpeed;
			fadeAlpha = Mathf.Clamp(fadeAlpha, 0, 1);
			Color targetColor = new Color(0.0f, 0.0f, 0.0f, fadeAlpha);
			fadeTexture.SetPixel(0, 0, targetColor);
			fadeTexture.Apply();
			
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
			
			if(fadeAlpha == 1)
			{
				GameController.ActivateMenuInsideGame(GameController.TargetMenu.Levels);
			}
		}
	}
	
	/// <summary>
	/// Stops the record text timer, hides the HUD and confetti, and starts a fresh fade to the menu
	/// from alpha 0.
	/// </summary>
	void OpenLevelMenu()
	{
		CancelInvoke("ChangeText");
		
		GameController.PlayClick();
		
		// SendMessage goes to components on this same GameObject.
		SendMessage("HideHUDHandler");
		
		state = State.FadeToMenu;
		fadeAlpha = 0;
		
		if(confettiEffect)
		{
			confettiEffect.renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// Restart after a win. It removes balls, reloads the level and sets loadLevel, which silences
	/// reveal sounds and fanfares still queued.
	/// </summary>
	void HandleRestart()
	{
		CancelInvoke("ChangeText");
		Ball.destroyBalls(false);
		
		GameController.PlayClick();
		
		RestartLevel();
		state = State.Hidden;
		
		BroadcastMessage("HideCloudsHandler");
		
		loadLevel = true;
		
		if(confettiEffect)
		{
			confettiEffect.renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// Restart from the failed menu: reloads the level and hides the overlay.
	/// </summary>
	void HandleRestartAfterFail()
	{
		GameController.PlayClick();
		
		RestartLevel();
		state = State.Hidden;
		
		BroadcastMessage("HideCloudsHandler");
	}
	
	/// <summary>
	/// Unpauses, hides the overlay and moves the level list to the next level. It also sets
	/// loadLevel like HandleRestart.
	/// </summary>
	void GoToNextLevel()
	{
		CancelInvoke("ChangeText");
		Ball.destroyBalls(false);
		
		GameController.PlayClick();
		
		SendMessage("HideHUDHandler");
		SendMessage("UnPause");
		
		state = State.Hidden;
		
		BroadcastMessage("HideCloudsHandler");
		
		levelList.ChangeNextLevel();
		
		loadLevel = true;
		
		if(confettiEffect)
		{
			confettiEffect.renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// A level already completed is passed over without using a skip. Otherwise a skip is recorded
	/// with a value of 0, but only below maxSkipped and only once per level. When neither case
	/// applies, the click plays and the HUD is hidden, yet the menu stays.
	/// </summary>
	void SkipLevel()
	{
		if(levelList.currentLevel != 14)
		{
			GameController.PlayClick();
			
			SendMessage("HideHUDHandler");
			
			if(DataStorage.IsLevelComplete(levelList.currentPath, levelList.currentLevel))
			{
				SendMessage("UnPause");
				
				state = State.Hidden;
				
				BroadcastMessage("HideCloudsHandler");
				
				levelList.ChangeNextLevel();
			}
			else if(skippedLevels < GameController.maxSkipped && !DataStorage.IsLevelSkipped(levelList.currentPath, levelList.currentLevel))
			{
				DataStorage.AddLevelSkip(levelList.currentPath, levelList.currentLevel);
				DataStorage.AddLevelValue(levelList.currentPath, levelList.currentLevel, 0);
				
				SendMessage("UnPause");
				
				state = State.Hidden;
				
				BroadcastMessage("HideCloudsHandler");
				
				levelList.ChangeNextLevel();
			}
		}
	}
	
	/// <summary>
	/// Draws three icons with left edges at centre minus 1.5, 0.5 and -0.5 star sizes, so they sit
	/// side by side. Icons past count are empty, and they are drawn half transparent while the
	/// reveal is still running. The caller restores GUI.color.
	/// </summary>
	void DrawStars(Color origColor, int count)
	{
		int offset = 3;
		for(int i = 1; i < 4; i++)
		{
			Texture2D starTexture = starFullIcon;
			if(i > count)
			{
				starTexture = starEmptyIcon;
				
				if(stars != starsVisible)
				{
					GUI.color = new Color(origColor.r, origColor.g, origColor.b, 0.5f);
				}
			}
			
			GUI.DrawTexture(
				new Rect((Screen.width / 2f) - ((offset * starSize) / 2), 
				starPosY, 
				starSize, 
				starSize
				),
				starTexture);
			
			offset = offset - 2;
		}
	}
	
	/// <summary>
	/// Both restart paths reload through here.
	/// </summary>
	void RestartLevel()
	{
		SendMessage("HideHUDHandler");
		
		levelList.ReloadThisLevelWormHole();
	}
	
	/// <summary>
	/// Hides the menu from outside. DontRequireReceiver avoids an error when no component handles
	/// the clouds message.
	/// </summary>
	void HideMenusHandler()
	{
		state = State.Hidden;
		
		BroadcastMessage("HideCloudsHandler", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Stops the level list audio and reads stars and the record flag from GameRules. For a
	/// four-star result it finds the camera effects, which DrawGUI turns on later. It then blocks
	/// camera input and starts the fade. If GameRules is missing, stars keeps its earlier value.
	/// </summary>
	void ShowLevelCompleteMenu()
	{
		if((bool)GameController.GetLevelList())
		{
			GameController.GetLevelList().audio.Stop ();
		}
		
		BroadcastMessage("ShowCloudsHandler");
	
		SendMessage("HidePauseMenuHandler");
		
		GameRules scriptGR = GameController.GetGameRules();
		if(scriptGR)
		{
			stars = scriptGR.LevelStars;
			newRecord = scriptGR.newRecord;
		}
		
		if(stars == 4)
		{
			movingStarsEffect = GameObject.Find("MainCamera/MovingStars");
			sparkleEffect = GameObject.Find("MainCamera/StarSparkleEmitter");
			confettiEffect = GameObject.Find("MainCamera/ConfettiEmitter");
			GameObject backgroundObject = GameObject.Find("Background");
			if(backgroundObject)
			{
				backgroundObject.renderer.material.shader = Shader.Find("Diffuse");
			}
		}
		
		Camera.main.SendMessage("DisableInput");
		
		state = State.FadeToComplete;
	}
	
	/// <summary>
	/// Fills skippedLevels for the skip label and limit, then starts the failed fade.
	/// menuFailedClips needs at least one clip, since Random.Range with int bounds leaves out the
	/// upper bound.
	/// </summary>
	void ShowLevelFailedMenu()
	{
		BroadcastMessage("ShowCloudsHandler");
		
		SendMessage("HidePauseMenuHandler");
		SendMessage("HideHUDHandler");
		
		skippedLevels = DataStorage.SkippedLevelCount();
		
		Camera.main.SendMessage("DisableInput");
		
		state = State.FadeToFailed;
		
		GameController.PlayAudio(levelList.menuFailedClips[Random.Range(0, levelList.menuFailedClips.Length)]);
	}
	
	/// <summary>
	/// Each timed call shows one more star and starts its size pulse. Once starsVisible equals
	/// stars, the next call stops the timer and queues ShowButtons. For three stars at 0.35
	/// seconds, stars appear at 0.35, 0.7 and 1.05, the timer stops at 1.4 and buttons appear at
	/// 2.4.
	/// </summary>
	public void IncreaseVisibleStars()
	{
		if(!levelList)
		{
			return;
		}
		
		if(stars > starsVisible)
		{
			starSize = starSizeOrig * 1.15f;
			starsVisible++;
			
			// For a four-star result, the first reveal plays a special clip and queues the fanfare
			// to start 0.7 seconds before that clip ends.
			if(stars == 4 && starsVisible == 1 && levelList.menuFourthStarClips.Length > 0 && !loadLevel)
			{
				AudioClip newClip = levelList.menuFourthStarClips[Random.Range(0, levelList.menuFourthStarClips.Length)];
				Invoke("Fanfare", newClip.length - 0.7f);
				AudioSource.PlayClipAtPoint(newClip, Camera.main.transform.position);
			}
			else if(levelList.menuReceiveStarClips.Length > 0 && !loadLevel)
			{
				if(starsVisible == 1)
				{
					Fanfare();
				}
				AudioSource.PlayClipAtPoint(levelList.menuReceiveStarClips[Random.Range(0, levelList.menuReceiveStarClips.Length)], Camera.main.transform.position);
			}
		}
		else
		{
			CancelInvoke("IncreaseVisibleStars");
			Invoke("ShowButtons", buttonAppearDelay);
		}
	}
	
	/// <summary>
	/// Only moves forward from Complete or Failed. If the menu was closed in the meantime, nothing
	/// happens.
	/// </summary>
	void ShowButtons()
	{
		if(state == State.Complete)
		{
			state = State.CompleteWithButtons;
		}
		else if(state == State.Failed)
		{
			state = State.FailedWithButtons;
		}
	}
	
	/// <summary>
	/// Cancelling any pending call keeps a direct call from being followed by a queued one. Needs
	/// GameRules on this GameObject.
	/// </summary>
	public void Fanfare()
	{
		CancelInvoke("Fanfare");
		
		if(!loadLevel)
		{
			gameObject.GetComponent<GameRules>().PlayFanfare();
		}
	}
	
	public void StopConfettiEffect()
	{
		CancelInvoke("StopConfettiEffect");
		
		if(confettiEffect)
		{
			confettiEffect.GetComponent<ParticleEmitter>().emit = false;
		}
	}
	
	/// <summary>
	/// Flips between the record text and the bounce count, restarting the fade-in from 0 each time.
	/// </summary>
	public void ChangeText()
	{
		newRecordFadeAlpha = 0;
		newRecordFade = !newRecordFade;
	}
}
