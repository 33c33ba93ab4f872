/*
 * Shows a licence agreement on Android and in the Windows editor until the stored "eula" value
 * equals eulaVersion. Awake makes the decision and sets the static showEula flag. Start loads the
 * text, and OnGUI draws it in a scroll view with Disagree, which quits, and Agree, which stores
 * the version and hides the screen 0.1 s later. Update scrolls the text: drags add decaying
 * momentum, and automatic scrolling resumes when they stop.
 */
using UnityEngine;


public class EulaGUI : MonoBehaviour
{
  public static bool showEula = false;

  private int eulaVersion = 1;
  private Font font = null;
  private GUISkin skin = null;
  
  private TextAsset eulaText = null;
  private Vector2 eulaScrollPosition = Vector2.zero;
  private float eulaScrollAreaWidth = 0f;
  private float eulaScrollAreaHeight = 0f;
  private float eulaTextSize = 0f;
  private Rect eulaArea;
  private float eulaAreaWidth = 0f;

  public Texture2D bgTexture = null;

  private float currentTranslationSpeed = 0.0f;
  private float scrollLerpPos = 0.0f;
  /// <summary>
  /// Seconds of stillness after a manual drag before automatic scrolling resumes.
  /// </summary>
  private float autoScrollStartTime = 5f;
  
  /// <summary>
  /// Moves from WaitingToStart to AutoScroll or ManualScroll when the first StartAutoScroll runs, 1
  /// s after Awake. A drag switches to ManualScroll, and once it dies down InvokingAutoScroll waits
  /// 5 s for the next StartAutoScroll.
  /// </summary>
  private ScrollPhase phase = ScrollPhase.WaitingToStart;

  private enum ScrollPhase {
    WaitingToStart,
    AutoScroll,
    ManualScroll,
    InvokingAutoScroll
  }

  void Start()
  {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) {
      if (DataStorage.GetInt("eula") != eulaVersion) {
        eulaText = Resources.Load("eula") as TextAsset;
      }
    }
  }

  void Awake() {
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) {
      if (DataStorage.GetInt("eula") != eulaVersion) {
        useGUILayout = false;
        skin = Resources.Load("DefaultSkin") as GUISkin;
        GUIHelper.AdjustFontSize(skin);
        font = GUIHelper.FetchFont();
        GUIHelper.AdjustFontSize(skin);
        showEula = true;
      }
      Invoke("StartAutoScroll", 1f);
    }
  }

  private Rect disagreeRect;
  private Rect agreeRect;

  void OnGUI()
  {
    if (!showEula) return;
    GUI.skin = skin;
    // DrawEULA replaces the skin's font, so the original font is put back after drawing.
    Font originalGUIFont = GUI.skin.font;
    if (font != null) {
      GUIHelper.AdjustFontSize(skin);
    }
    DrawEULA();
    
    GUI.skin.font = originalGUIFont;
  }

  private void DrawEULA()
  {
    GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), bgTexture);
    eulaScrollAreaWidth = Screen.width * 0.8f;
    eulaScrollAreaHeight = Screen.height * 0.75f;
    eulaAreaWidth = eulaScrollAreaWidth * 0.95f;

    skin.font = GUIHelper.FetchFont();

    // Content height is the wrapped text height at 95% of the scroll width, plus 100 pixels of
    // slack at the bottom.
    eulaTextSize = skin.GetStyle("EULA").CalcHeight(new GUIContent(eulaText.text), eulaAreaWidth) + 100f;
    
    eulaArea = new Rect((Screen.width/2)-(eulaScrollAreaWidth/2), Screen.height * 0.1f, eulaScrollAreaWidth, eulaScrollAreaHeight);
    
    GUI.BeginScrollView(eulaArea, eulaScrollPosition, new Rect(0, 0, eulaAreaWidth, eulaTextSize), skin.GetStyle("EULAScroll"), skin.GetStyle("EULAScroll"));
    
    GUI.Label(new Rect(0, 0, eulaAreaWidth, eulaTextSize), eulaText.text, skin.GetStyle("EULA"));
    
    GUI.EndScrollView();
    
    float padding = Screen.height * 0.01f;
    // The buttons share a row below the scroll area, 10% of the screen high. They split its width
    // in half with a gap of 1% of the screen height between them.
    disagreeRect = new Rect((Screen.width/2)-(eulaScrollAreaWidth/2), Screen.height * 0.1f + eulaScrollAreaHeight + padding, eulaScrollAreaWidth/2 - padding / 2f, Screen.height * 0.1f);
    agreeRect = new Rect((Screen.width/2) + padding / 2f, Screen.height * 0.1f + eulaScrollAreaHeight + padding, eulaScrollAreaWidth/2 - padding / 2f, Screen.height * 0.1f);
    
    if (GUI.Button(disagreeRect, "Disagree")) {
      Application.Quit();
    }
    
    if (GUI.Button(agreeRect, "Agree")) {
      ConfirmEULA();
    }
  }
  
  public void ConfirmEULA()
  {
    DataStorage.AddInt("eula", eulaVersion);
    // The store write happens at once. Hiding waits 0.1 s.
    Invoke("HideEula", 0.1f);
  }

  private void HideEula()
  {
    showEula = false;
  }
  
  void Update()
  {
    if (!showEula) return;
    if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android) {
      if (Input.GetMouseButton(0)) {
        SceneDrag(Input.GetAxis("Mouse Y") * 20f);
      }
    } else {
      foreach (Touch touch in Input.touches) {
        if (touch.phase == TouchPhase.Moved) {
          SceneDrag(touch.deltaPosition.y);
        }
      }
    }
    this.scrollLerpPos += this.currentTranslationSpeed;
    this.scrollLerpPos = Mathf.Clamp(this.scrollLerpPos, 0f, 1f);
    // Dragging up adds positive speed and moves further down the text. The speed decays by 0.8 per
    // frame, so 0.01 drops under the 0.001 threshold after 11 frames.
    this.currentTranslationSpeed *= 0.8f;
    
    if (phase == ScrollPhase.AutoScroll) {
      // At 0.005 per second, automatic scrolling takes 200 s to go from the top to the bottom.
      scrollLerpPos += Time.deltaTime * 0.005f;
      scrollLerpPos = Mathf.Clamp(this.scrollLerpPos, 0f, 1f);
    }
    // Maps the 0 to 1 scroll fraction onto the content height used by DrawEULA.
    eulaScrollPosition.y = eulaTextSize * this.scrollLerpPos;

    if (phase == ScrollPhase.ManualScroll && Mathf.Abs(currentTranslationSpeed) < 0.001f) {
      phase = ScrollPhase.InvokingAutoScroll;
      Invoke("StartAutoScroll", autoScrollStartTime);
    }
    // Any momentum above 0.001 counts as manual scrolling and cancels a pending restart of
    // automatic scrolling.
    if (Mathf.Abs(currentTranslationSpeed) > 0.001f) {
      phase = ScrollPhase.ManualScroll;
      CancelInvoke("StartAutoScroll");
    }
  }

  private void SceneDrag(float delta)
  {
    float speed = delta * (1.5f / Screen.height) * 0.04f;
    currentTranslationSpeed += speed;
  }

  private void StartAutoScroll()
  {
    if (Mathf.Abs(this.currentTranslationSpeed) < 0.001f) {
      phase = ScrollPhase.AutoScroll;
    } else {
      phase = ScrollPhase.ManualScroll;
    }
  }
}
