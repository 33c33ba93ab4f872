/*
 * Plays the closing camera tour over the object named "Relief". Start fits the first and last
 * entries of camPosList so the relief's bounds meet the screen edges, and it schedules an
 * automatic step to the next point after transitionTime seconds. A press switches to manual
 * scrubbing along the straight line from the first point to the last, where horizontal drags add
 * decaying momentum. A black overlay and the song fade in first. Reaching the end enables the
 * social HUD and a button that fades back out to the episodes menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class CutSceneRelief : MonoBehaviour {
  public enum Phase {
    FadeIn,
    Normal,
    FadeOut
  }

  private const float SCREEN_FADE_SPEED = 0.6f;

  public List<GameObject> camPosList;
  public Color GUIColor = Color.white;

  #region Private Variables
  private float alpha = 1f;
  private Phase phase = Phase.FadeIn;
  private Texture2D background = null;
  private GUISkin skin = null;
  private GameObject relief = null;
  /// <summary>
  /// Seconds the camera rests at each point before SetNextCamPos moves on.
  /// </summary>
  private float transitionTime = 15f;
  /// <summary>
  /// Fraction of a segment covered per second, so each move between points takes 4 s.
  /// </summary>
  private float camSpeed = 0.25f;
  private int targetCamera = 0;
  /// <summary>
  /// Progress from 0 to 1 along the current segment. A value of 0 means no move has started and 1
  /// or more means the move is done. SetNextCamPos resets it.
  /// </summary>
  private float smooth = 0;
  private AudioSource song = null;
  private SocialNetworksHUD socialHUD;
  private bool socialHUDActivated = false;
  #endregion

  #region Scene Dragging
  bool scrollEnabled = false;
  float currentTranslationSpeed = 0.0f;
  float cameraLerpPos = 0.0f;
  #endregion

  #region Button Sizes
  float menuButtonSize = 0;
  #endregion
  
  void Start()
  {
    skin = Resources.Load("DefaultSkin") as GUISkin;
    useGUILayout = false;
    menuButtonSize = 0.2f * Screen.width;
    
    GameObject obj = GameObject.Find("OldMainCamera");
    if (obj) {
      obj.camera.enabled = false;
      obj.GetComponent<AudioListener>().enabled = false;
    }
    relief = GameObject.Find("Relief");
    if(relief) {
      song = relief.GetComponent<AudioSource>();
      if (song) {
        song.volume = 0f;
      }
    }

    background = new Texture2D(1, 1);
    background.SetPixel(0, 0, new Color(0f, 0f, 0f, 1f));
    background.Apply();
    
    // The first step fires after 15 s and makes targetCamera 1, so the first move runs from point
    // 0 to point 1.
    Invoke("SetNextCamPos", transitionTime);
    targetCamera = 0;

    Vector3 origPos = Camera.main.transform.position;
    // Borrows the main camera to measure the last point, then restores it at origPos before
    // fitting the first point.
    Camera.main.transform.position = camPosList[camPosList.Count - 1].transform.position;

    Vector3 screenPos = Camera.main.WorldToScreenPoint(relief.renderer.bounds.max);
    int index = 100;
    // Moves the camera left in 0.2-unit local steps until the relief's max corner reaches the
    // right screen edge, then right until it no longer lies past it. Each loop is capped at 100
    // steps, about 20 units.
    while(screenPos.x < Screen.width + 1f && index > 0) {
      Camera.main.transform.Translate(new Vector3(-0.2f, 0f, 0f));
      screenPos = Camera.main.WorldToScreenPoint(relief.renderer.bounds.max);
      index--;
    }
    index = 100;
    while(screenPos.x > Screen.width + 1f && index > 0) {
      Camera.main.transform.Translate(new Vector3(0.2f, 0f, 0f));
      screenPos = Camera.main.WorldToScreenPoint(relief.renderer.bounds.max);
      index--;
    }

    camPosList[camPosList.Count - 1].transform.position = Camera.main.transform.position; 
    Camera.main.transform.position = origPos;

    screenPos = Camera.main.WorldToScreenPoint(relief.renderer.bounds.min);
    index = 100;
    // Same fitting for the left edge: the min corner ends just off screen at x = -3. The camera
    // stays there, so the tour starts at the new first point.
    while(screenPos.x > -3f && index > 0) {
      Camera.main.transform.Translate(new Vector3(0.2f, 0f, 0f));
      screenPos = Camera.main.WorldToScreenPoint(relief.renderer.bounds.min);
      index--;
    }
    index = 100;
    while(screenPos.x < -3f && index > 0) {
      Camera.main.transform.Translate(new Vector3(-0.2f, 0f, 0f));
      screenPos = Camera.main.WorldToScreenPoint(relief.renderer.bounds.min);
      index--;
    }
    camPosList[0].transform.position = Camera.main.transform.position;
    socialHUD = GameController.GetSocialHUD();
  }

  void Update()
  {
    if (LevelList.isSonyXperia) {
      if (Input.GetKey(KeyCode.LeftArrow)) {
        scrollEnabled = true;
        SceneDrag(15f);
      } else if (Input.GetKey(KeyCode.RightArrow)) {
        scrollEnabled = true;
        SceneDrag(-15f);
      }
    }

    // A press starts manual scrubbing from where the camera is now. For a 10-unit path with the
    // camera 4 units from the first point, scrubbing starts at 0.4. The pending automatic step is
    // cancelled.
    if (!scrollEnabled) {
      if (pressStarted()) {
        scrollEnabled = true;
        float dist1 = 0f, dist2 = 0f;
        dist1 = (camPosList[camPosList.Count - 1].transform.position - camPosList[0].transform.position).magnitude;
        dist2 = (Camera.main.transform.position - camPosList[0].transform.position).magnitude;
        cameraLerpPos = dist2/dist1;
        CancelInvoke("SetNextCamPos");
      }
    }

    if (scrollEnabled) {
      if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
        if (Input.GetMouseButton(0)) {
          SceneDrag(Input.GetAxis("Mouse X") * 20f);
        }
      } else {
        foreach (Touch touch in Input.touches) {
          if (touch.phase == TouchPhase.Moved) {
            SceneDrag(touch.deltaPosition.x);
          }
        }
      }
      // Momentum decays by 0.8 per frame. Mathf.Clamp01 keeps the camera between the first and
      // last points.
      this.cameraLerpPos += this.currentTranslationSpeed;
      this.cameraLerpPos = Mathf.Clamp01(this.cameraLerpPos);
      Camera.main.transform.position = Vector3.Lerp(camPosList[0].transform.position, camPosList[camPosList.Count - 1].transform.position, this.cameraLerpPos);
      this.currentTranslationSpeed *= 0.8f;
    }

    // press to move to next
    if (pressEnded()) {
      // A release on a social button returns from Update at once, which also skips the fades and
      // camera step for this frame.
      if (socialHUD && socialHUD.SocialButtonPressed()) return;
      if (!scrollEnabled && targetCamera < camPosList.Count) {
        // Skipping ahead is allowed only between moves, never in the middle of one.
        if (smooth >= 1f || smooth == 0) {
          CancelInvoke("SetNextCamPos");
          SetNextCamPos();
        }
      }
    }
    if (!socialHUDActivated) {
      // Checked every frame until it fires once: either scrubbed to the end, or the automatic tour
      // has finished its move into the last point.
      if (cameraLerpPos > 0.997f || (targetCamera >= camPosList.Count - 1 && smooth >= 1f)) {
        GameController.GetSocialHUD().InitializeHUD(true, "Completed the final galaxy in AstroComet!");
        socialHUDActivated = true;
      }
    }

    if (phase == Phase.FadeIn) {
      if (song) {
        // At 0.6 per second the song reaches full volume in about 1.7 s. The phase leaves FadeIn
        // only when the overlay in OnGUI has cleared.
        song.volume += SCREEN_FADE_SPEED * Time.deltaTime;
        if (song.volume >= 1f) {
          song.volume = 1f;
        }
      }
    } else if (phase == Phase.FadeOut) {
      if (song) {
        song.volume -= SCREEN_FADE_SPEED * Time.deltaTime;
      }
    } else {
      // Automatic tour, Normal phase only. Once smooth passes 1 this block stops running, so the
      // next step is scheduled only once per move.
      if (!scrollEnabled && targetCamera < camPosList.Count && targetCamera >= 1 && smooth <= 1f) {
        Camera.main.transform.position = Vector3.Lerp(camPosList[targetCamera - 1].transform.position, camPosList[targetCamera].transform.position, smooth += Time.deltaTime * camSpeed);
        if (smooth >= 1f) {
          Invoke("SetNextCamPos", transitionTime);
        }
      }
    }
  }

  private void SceneDrag(float delta)
  {
    // Scales the drag by screen width. The sign is flipped below, so dragging right moves the
    // camera back toward the first point.
    float speed = delta * (1.5f / Screen.width) * 0.08f;
    currentTranslationSpeed -= speed;
  }

  void OnGUI()
  {
    GUI.skin = skin;
    Color original = GUI.color;
    // The fade-out raises the overlay from 0 to 1 in about 1.7 s and opens the episodes menu when
    // it gets there. The fade-in lowers it from 1 and then enables the Normal phase.
    if (phase == Phase.FadeOut) {
      if (alpha <= 1f)
      {
        alpha += SCREEN_FADE_SPEED * Time.deltaTime;
        if (alpha >= 1f) {
          GameController.ActivateMenuInsideGame(GameController.TargetMenu.Episodes);
          MenuMover.menuDirection = MenuMover.MenuDirection.toEpisode;
        }
      }
    } else if (phase == Phase.FadeIn) {
      alpha -= SCREEN_FADE_SPEED * Time.deltaTime;
      if (alpha <= 0) {
        phase = Phase.Normal;
      }
    }

    GUI.color = new Color(original.r, original.g, original.b, alpha);
    if (background)
      GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), background);
    
    if (phase == Phase.Normal) {
      // The exit button shows once the automatic tour has stepped past the last point or the scrub
      // has reached the end. The joystick button on Xperia does the same thing.
      if (targetCamera >= camPosList.Count || cameraLerpPos > 0.997f) {
        GUI.color = Color.white;
        if (GUI.Button(new Rect(Screen.width - menuButtonSize * 1.1f, Screen.height - menuButtonSize * 1.1f, menuButtonSize, menuButtonSize), string.Empty, skin.GetStyle("StartButton"))) {
          GameController.PlayClick();
          GameObject worm = GameObject.FindWithTag("WormHole");
          if (worm) Destroy(worm);
          phase = Phase.FadeOut;
          // Restarts the overlay from transparent so the fade-out darkens the screen from nothing.
          alpha = 0f;
          socialHUD.HideButtons();
        }

        if (LevelList.isSonyXperia) {
          if (Input.GetKey("joystick button 0")) {
            GameController.PlayClick();
            GameObject worm = GameObject.FindWithTag("WormHole");
            if (worm) Destroy(worm);
            phase = Phase.FadeOut;
            alpha = 0f;
            socialHUD.HideButtons();
          }
        }
      }
    }

    GUI.color = original;
  }
  
  private bool pressStarted()
  {
    bool result = false;

    if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
      result = Input.GetMouseButtonDown(0);
    } else {
      if (Input.touchCount > 0) {
        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began) {
          result = true;
        }
      }
    }

    return result;
  }

  private bool pressEnded()
  {
    bool result = false;
    if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
      result = Input.GetMouseButtonUp(0);
    } else {
      if (Input.touchCount > 0) {
        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Ended) {
          result = true;
        }
      }
    }

    return result;
  }

  private void WormHoleDestroyedHandler()
  {
    // Passes the message to every component on the main camera that has an EnableInput method.
    // Unity's default options log an error if none has one.
    Camera.main.SendMessage("EnableInput");
  }

  private void SetNextCamPos()
  {
    // Resetting smooth starts the Update lerp from point targetCamera - 1 toward the new target.
    targetCamera++;
    smooth = 0;
  }
}
