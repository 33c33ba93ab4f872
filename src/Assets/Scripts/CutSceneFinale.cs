/*
 * Runs the finale text crawl: a text plane slides from its starting local position toward a point
 * above and in front of it, pushed both by a slow automatic roll and by mouse, touch or joystick
 * drags that add decaying momentum. Initialize must be called to pick the path and level. Path 0
 * with level 0 plays the song and waits for the crawl. Any other pair goes straight to FadeOut.
 * Once the crawl passes 0.8 of its travel the phase also becomes FadeOut, and the next OnGUI pass
 * hides the text and hands control to the level list.
 */
using UnityEngine;

public class CutSceneFinale : MonoBehaviour {
  public enum Phase {
    Waiting,
    FadeIn,
    Normal,
    FadeOut
  }

  private const float SCREEN_FADE_SPEED = 0.3f;

  #region Public Variables
  public GameObject textPlane;
  public GameObject starsParticle;
  #endregion

  #region Private Variables
  private Phase phase = Phase.Waiting;
  private AudioSource song = null;
  /// <summary>
  /// Set only by Initialize and passed unchanged to ChangeLevelTo when the fade-out begins.
  /// </summary>
  private int currentPath;
  private int selectedLevel;
  /// <summary>
  /// Keeps OnGUI from issuing the level change more than once, since OnGUI keeps running while the
  /// phase stays FadeOut.
  /// </summary>
  private bool fadeStarted = false;
  #endregion

  /// <summary>
  /// Fraction of the crawl covered per second: 0.025 means about 40 s for the whole path, or 32 s
  /// to reach the 0.8 fade-out point with no input.
  /// </summary>
  private float textRollSpeed = 0.025f;
  public float localYPositionToContinue = 1.4f;
  public bool finalScene = false;
  private Vector3 cStartPos = Vector3.zero;
  private Vector3 cEndPos = Vector3.zero;

  private bool scrollEnabled = false;
  private float currentTranslationSpeed = 0.0f;
  private float scrollLerpPos = 0.0f;

  void Awake()
  {
    useGUILayout = false;
    GameObject songObj = GameObject.Find("IntroText");
    if (songObj) {
      song = songObj.GetComponent<AudioSource>();
      if (song) {
        song.volume = 0f;
      } else {
        Debug.LogError("No Audio source for song.");
      }
    }
    textPlane.renderer.enabled = false;
    cStartPos = textPlane.transform.localPosition;
    // With the default 1.4 the end point lies 2.8 units up and 0.84 units forward of the start, in
    // the parent's space.
    cEndPos = cStartPos + Vector3.up * localYPositionToContinue * 2f + Vector3.forward * localYPositionToContinue * 0.6f;
  }

  /// <summary>
  /// Also stops the star particles from emitting. The song only plays on the Normal path.
  /// </summary>
  public void Initialize(int path, int level) {
    if (starsParticle) {
      ParticleEmitter emitter = starsParticle.GetComponent<ParticleEmitter>();
      emitter.emit = false;
    }
    currentPath = path;
    selectedLevel = level;
    if (path == 0 && level == 0) {
      phase = Phase.Normal;
      if (song != null) song.Play();
    } else {
      phase = Phase.FadeOut;
    }
  }

  private void SceneDrag(float delta)
  {
    // Scales the drag by screen height, so the same fraction of the screen gives the same push; a
    // 20-pixel drag on a 1000-pixel screen adds 0.0015 to the speed.
    float speed = delta * (1.5f / Screen.height) * 0.05f;
    currentTranslationSpeed += speed;
  }

  bool pressed = false;

  void Update()
  {
    if (LevelList.isSonyXperia) {
      if (Input.GetKey("joystick button 0")) {
        scrollEnabled = true;
        SceneDrag(20f);
      }
    }

    // Cleared every frame and set again only while the mouse is held or a touch is stationary,
    // which speeds up the automatic roll below.
    pressed = false;
    if (textPlane && !scrollEnabled) {
      if (pressStarted()) {
        scrollEnabled = true;
      }
    }

    if (textPlane && scrollEnabled) {
      if (!LCSceneBase.ReceiveInput) return;
      if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
        if (Input.GetMouseButton(0)) {
          pressed = true;
          SceneDrag(Input.GetAxis("Mouse Y") * 20f);
        }
      } else {
        foreach (Touch touch in Input.touches) {
          if (touch.phase == TouchPhase.Moved) {
            SceneDrag(touch.deltaPosition.y);
          } else if (touch.phase == TouchPhase.Stationary) {
            pressed = true;
          }
        }
      }
      this.scrollLerpPos += this.currentTranslationSpeed;
      this.scrollLerpPos = Mathf.Clamp(this.scrollLerpPos, 0f, 1f);
      textPlane.transform.localPosition = Vector3.Lerp(cStartPos, cEndPos, this.scrollLerpPos);
      // Decays the drag momentum by a factor of 0.8 per frame, so one push moves the crawl about
      // five times its initial speed in total.
      this.currentTranslationSpeed *= 0.8f;
    }

    if (textPlane && textPlane.renderer.enabled) {
      // Holding still on the screen rolls the text five times faster. Vector3.Lerp clamps its
      // factor, so the plane stops at cEndPos even if scrollLerpPos grows past 1.
      if (pressed && currentTranslationSpeed < 1f) {
        scrollLerpPos += Time.deltaTime * textRollSpeed * 5f;
      } else {
        scrollLerpPos += Time.deltaTime * textRollSpeed;
      }
      textPlane.transform.localPosition = Vector3.Lerp(cStartPos, cEndPos, scrollLerpPos);
    }
    if (textPlane && scrollLerpPos > 0.8f && phase == Phase.Normal) {
      phase = Phase.FadeOut;
    }
    // Fades the song out at 0.5 per second. Otherwise it fades in at 0.4 per second and reveals
    // the text plane, which only happens when a song was found.
    if (phase == Phase.FadeOut && song) {
      song.volume -= 0.5f * Time.deltaTime;
    } else {
      if (song != null && song.volume < 1f) {
        textPlane.renderer.enabled = true;
        song.volume += 0.4f * Time.deltaTime;
      }
    }
  }

  void OnGUI()
  {
    Color original = GUI.color;
    // Runs on the first GUI pass after the phase becomes FadeOut, including straight after
    // Initialize for any pair other than path 0 with level 0.
    if (phase == Phase.FadeOut && !fadeStarted) {
      if (textPlane) textPlane.renderer.enabled = false;
      MenuMover.menuDirection = MenuMover.MenuDirection.posOK;
      fadeStarted = true;
      GameController.GetLevelList().ChangeLevelTo(currentPath, selectedLevel, false);
    }

    GUI.color = original;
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
  
  /// <summary>
  /// On desktop this is true only on the frame the left mouse button goes down. On Android and iOS
  /// it only checks the first touch.
  /// </summary>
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
}
