/*
 * Draws and drives the in-level pause menu: a small pause button while playing, and once paused a
 * level title with mute, level-menu, restart and resume buttons. A Phase value decides what
 * happens to a pause request from keys, Android key events or OnApplicationPause. The request
 * either opens the menu now, waits until WormHoleDestroyedHandler runs, or is ignored. Pause,
 * resume, sound and HUD changes go out as messages to this object and its children. The level-menu
 * button starts a black fade that hands over to GameController once the screen is opaque.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    const float SCREEN_FADE_SPEED = 0.9f;
    Texture2D background;
    GUISkin skin = null;
    bool menuVisible = false;
    /// <summary>
    /// Sizes scale with Screen.width read in Awake. On a 1280-wide screen the pause and mute
    /// buttons are 128 px, the menu buttons 256 px and the margin 64 px.
    /// </summary>
    float pauseButtonSize, menuButtonSize, muteButtonSize, menuButtonMargin, menuPosY, titlePosY;
    LevelList levelList;
    string levelName;
    Rect levelNameRect;

    /// <summary>
    /// Screen fade effect drawn in DrawGUI that opens the level menu when it is done.
    /// Not to be confused with LevelFadeOut.cs
    /// </summary>
    bool fadeOut = false;
    float alpha = 0;

    /// <summary>
    /// WormHoleDestroyedHandler moves this to ReadyToPause. Restart, level menu, skip and the
    /// failed or complete menus set PauseUnavailable, which that handler then keeps.
    /// </summary>
    Phase pauseMode = Phase.LevelLoading;

    bool keyboardControlsEnabled = false;
    /// <summary>
    /// Keyboard and joystick selection: 0 resume, 1 restart, 2 level menu, 3 mute.
    /// </summary>
    int selectedItem = 0;

    private bool visible = true;

    /// <summary>
    /// Skin style names by index: 0 level menu, 1 restart, 2 resume, 3 pause, 4 mute, 5 unmute. On
    /// low-resolution devices Start fills in the Low variants.
    /// </summary>
    string[] buttonsTable = new string[6];

    // Pause GUI scaling
    float selectionScale = 1.2f;
    float buttonScale = 1f;

    enum Phase
    {
        LevelLoading,
        ReadyToPause,
        DelayedPauseCalled,
        PauseUnavailable
    }

    void Awake()
    {
        // One black pixel, stretched over the screen during the fade. GUI.color supplies its
        // alpha.
        background = new Texture2D(1, 1);
        background.SetPixel(0, 0, Color.black);
        background.Apply();

        useGUILayout = false;
        skin = Resources.Load("DefaultSkin")as GUISkin;

        pauseButtonSize = 0.1f * Screen.width;
        menuButtonSize = 0.2f * Screen.width;
        muteButtonSize = 0.1f * Screen.width;
        menuButtonMargin = 0.05f * Screen.width;

        // Centres the button row vertically. At 720 px height with 256 px buttons this is 360 -
        // 128 = 232.
        menuPosY = 0.5f * Screen.height - menuButtonSize / 2f;
        titlePosY = 0.03f * Screen.height;
        levelList = GameController.GetLevelList();
        if (levelList)
        levelName = levelList.GetCurrentLevelName();
        // The menu starts hidden and draws nothing until a ShowPauseMenuHandler message arrives.
        HidePauseMenuHandler();

        if (LevelList.isSonyXperia)
            keyboardControlsEnabled = true;

    }

    // Use this for initialization
    void Start()
    {
        if (LevelList.isLowResDevice)
        {
            buttonsTable[0] = "LevelMenuButtonLow";
            buttonsTable[1] = "RestartButtonLow";
            buttonsTable[2] = "StartButtonLow";
            buttonsTable[3] = "PauseButtonLow";
            buttonsTable[4] = "MuteButtonLow";
            buttonsTable[5] = "UnMuteButtonLow";
        }
        else
        {
            buttonsTable[0] = "LevelMenuButton";
            buttonsTable[1] = "RestartButton";
            buttonsTable[2] = "StartButton";
            buttonsTable[3] = "PauseButton";
            buttonsTable[4] = "MuteButton";
            buttonsTable[5] = "UnMuteButton";
        }

    }

    /// <summary>
    /// Uses GUI calls, so it only works when called during Unity's GUI pass. The buttons are drawn
    /// first and the fade goes on top of them.
    /// </summary>
    public void DrawGUI()
    {
        if (!visible)
            return;
        
        if (LevelList.confirmDialogVisible)
            return;

        GUI.depth = 0;
        if (menuVisible)
        {
            GUIStyle muteButton;
            // The mute style shows while sounds are on, and the unmute style while they are off.
            if (LCSceneBase.SoundsEnabled)
            {   
                muteButton = skin.GetStyle(buttonsTable[4]);
            }
            else
            {
                muteButton = skin.GetStyle(buttonsTable[5]);
            }
            Color old = GUI.color;
            GUI.color = Color.white;
            GUIHelper.AdjustHugeFont(GUI.skin);

            Vector2 levelNameSize = GUIHelper.CalculateLabelSize(levelName);
            levelNameRect = new Rect(Screen.width/2 - levelNameSize.x / 2f, titlePosY, levelNameSize.x, levelNameSize.y);
            GUIHelper.drawBlackTextOutLinesForLabel(levelName, levelNameRect);
            GUI.Label(levelNameRect, levelName);
            GUI.color = old;

            GUIHelper.AdjustFontSize(GUI.skin);
            // Highlighting applies only while LevelList.isSlideOpen(). The selected button grows
            // to 1.2 times its size, and its y moves by (1 - scale) * size / 2 to keep it centred
            // on the row. For a 256 px button that is -25.6 px.
            if (selectedItem == 3 && LevelList.isSlideOpen())
                buttonScale = selectionScale;
            else
                buttonScale = 1;
            // Mute button
            if (GUI.Button(new Rect(menuButtonMargin - (muteButtonSize * buttonScale - muteButtonSize)/4f, menuButtonMargin + (1-buttonScale)*muteButtonSize/2f, buttonScale * muteButtonSize, buttonScale * muteButtonSize), string.Empty, muteButton))
            {
                ToggleMute();
            }

            if (selectedItem == 2 && LevelList.isSlideOpen())
                buttonScale = selectionScale;
            else
                buttonScale = 1;
            // Level menu
            if (GUI.Button(new Rect(Screen.width / 2f - (menuButtonSize * buttonScale) / 2f - menuButtonMargin - (menuButtonSize*1 - buttonScale), menuPosY + (1 - buttonScale) * menuButtonSize/2f, buttonScale * menuButtonSize, buttonScale * menuButtonSize), string.Empty, skin.GetStyle(buttonsTable[0])))
            {
                OpenLevelMenu();
            }

            if (selectedItem == 1 && LevelList.isSlideOpen())
                buttonScale = selectionScale;
            else
                buttonScale = 1;
            // Restart
            if (
            GUI.Button(new Rect(Screen.width / 2f - (menuButtonSize * buttonScale) / 2f, menuPosY + (1 - buttonScale) * menuButtonSize / 2f, buttonScale * menuButtonSize, buttonScale * menuButtonSize), string.Empty, skin.GetStyle(buttonsTable[1])))
            {
                RestartGame();
            }

            if (selectedItem == 0 && LevelList.isSlideOpen())
                buttonScale = selectionScale;
            else
                buttonScale = 1;
            // Resume
            if (GUI.Button(new Rect(Screen.width / 2f + (menuButtonSize * buttonScale) / 2f + menuButtonMargin + (1 - buttonScale) * menuButtonSize, menuPosY + (1 - buttonScale) * menuButtonSize / 2f, buttonScale * menuButtonSize, buttonScale * menuButtonSize), string.Empty, skin.GetStyle(buttonsTable[2])))
            {
                ContinueGame();
            }

            if (GameController.debug)
                if (GUI.Button(new Rect(Screen.width * 0.8f, 0, Screen.width * 0.2f, Screen.height * 0.2f), "skip"))
                {
                    SendMessage("UnPause");
                    menuVisible = false;
                    BroadcastMessage("HideCloudsHandler");
                    HidePauseMenuHandler();
                    levelList.ChangeNextLevel();
                    pauseMode = Phase.PauseUnavailable;
                }

        }
        else if (
            GUI.Button(new Rect(menuButtonMargin * 0.2f, menuButtonMargin * (2 - 1f / 2 - 0.13f), pauseButtonSize, pauseButtonSize), string.Empty, skin.GetStyle(buttonsTable[3])))
        {
            PauseGame();
        }
    

        if (fadeOut)
        {
            GUI.color = new Color(0f, 0f, 0f, alpha);
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), background);

            // At 0.9 per second the screen is opaque about 1.1 s after the fade starts.
            alpha += SCREEN_FADE_SPEED * Time.deltaTime;

            if (alpha >= 1f)
            {
                GameController.ActivateMenuInsideGame(GameController.TargetMenu.Levels);

            }
        }

       
    }

    #region Buttons / messages
    void RestartGame()
    {
        GameController.PlayClick();
        // Setting PauseUnavailable first means neither WormHoleDestroyedHandler nor a pause
        // request can reopen the menu while the level reloads.
        pauseMode = Phase.PauseUnavailable;
        HidePauseMenuHandler();
        SendMessage("UnPause");
        RestartLevel();
        menuVisible = false;
        BroadcastMessage("HideCloudsHandler");
    }


    void OpenLevelMenu()
    {
        GameController.PlayClick();
        pauseMode = Phase.PauseUnavailable;
        SendMessage("UnPause");
        // menuVisible stays true, so the buttons keep drawing under the fade until the level menu
        // takes over.
        fadeOut = true;
    }

    void ToggleMute()
    {
        GameController.PlayClick();
        // The message depends on the current state, so each press flips it.
        if (LCSceneBase.SoundsEnabled)
            SendMessage("DisableSounds");
        else
            SendMessage("EnableSounds");
    }
    #endregion

    void Update()
    {
        // The Menu key works on every device. The keys below only work when
        // keyboardControlsEnabled is set, which Awake does on LevelList.isSonyXperia.
        if (Input.GetKeyUp(KeyCode.Menu))
        {
            if (!menuVisible)
                PauseRequested();
            else
                ContinueGame();
        }

        if (!keyboardControlsEnabled)
            return;
        if (Input.GetKeyUp(KeyCode.Return))
        {
            if (!menuVisible)
                PauseRequested();
            else
                ContinueGame();
        }

        if (menuVisible)
        {
            if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                // Left raises the index, walking the on-screen row from resume through restart to
                // the level menu and then mute, and wraps 3 to 0. Right lowers it and wraps 0 to
                // 3.
                selectedItem = ++selectedItem > 3 ? 0 : selectedItem;
            }
            if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                selectedItem = --selectedItem < 0 ? 3 : selectedItem;
            }

            if (Input.GetKeyUp("joystick button 0"))   
            {
                switch (selectedItem)
                {
                    case 0:
                        ContinueGame();
                        break;
                    case 1:
                        RestartGame();
                        break;
                    case 2:
                        OpenLevelMenu();
                        break;
                    case 3:
                        ToggleMute();
                        break;
                }
            }

            if (Input.GetKeyUp("joystick button 3"))
            {
                ContinueGame();
            }

            if (Input.GetKeyUp(KeyCode.Escape))
            {
                ContinueGame();
            }
        }
            
    }



    void AndroidKeyDown(string key)
    {
        if (!menuVisible)
        {
            if (key == "POWER" || key == "HOME")
                PauseRequested();
        }
    }

    void AndroidKeyLongPress(string key)
    {
        if (!menuVisible)
        {
            if (key == "POWER" || key == "HOME")
                PauseRequested();
        }
    }

    void OnApplicationPause(bool paused)
    {
        // Going to the background with the menu closed requests a pause. The menu is then open on
        // return, or the request waits if the level is still loading.
        if (paused && !menuVisible)
            PauseRequested();
    }


    void PauseRequested()
    {
        // In LevelLoading the request is remembered until WormHoleDestroyedHandler runs. In
        // DelayedPauseCalled or PauseUnavailable it does nothing.
        if (pauseMode == Phase.ReadyToPause)
            PauseGame();
        else if (pauseMode == Phase.LevelLoading)
            pauseMode = Phase.DelayedPauseCalled;
    }

    void PauseGame()
    {
        GameController.PlayClick();
        menuVisible = true;
        // SendMessage reaches only components on this GameObject, while BroadcastMessage also
        // reaches its children.
        SendMessage("Pause");
        BroadcastMessage("ShowCloudsHandler");

        SendMessage("HideHUDHandler");

    }


    void ContinueGame()
    {
        GameController.PlayClick();
        SendMessage("UnPause");
        SendMessage("ShowHUDHandler");

        menuVisible = false;
        BroadcastMessage("HideCloudsHandler");
    }


    void RestartLevel()
    {
        levelList.ReloadThisLevelWormHole();
    }

    void HideMenusHandler()
    {
        HidePauseMenuHandler();
    }
    void HidePauseMenuHandler()
    {
        visible = false;
    }
    void ShowPauseMenuHandler()
    {
        visible = true;
    }


    void WormHoleDestroyedHandler()
    {
        // A pause requested during loading opens here, once loading has finished.
        if (pauseMode == Phase.DelayedPauseCalled)
        {
            PauseGame();
            pauseMode = Phase.ReadyToPause;
        }
        else if (pauseMode != Phase.PauseUnavailable)
            pauseMode = Phase.ReadyToPause;
    }
    void ShowLevelFailedMenu()
    {
        pauseMode = Phase.PauseUnavailable;
    }

    void ShowLevelCompleteMenu()
    {
        pauseMode = Phase.PauseUnavailable;
    }

  
}
