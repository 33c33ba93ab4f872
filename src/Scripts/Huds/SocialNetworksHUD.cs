using UnityEngine;

/// <summary>
/// Draws the share buttons and a timed notification. It survives scene loads, so one instance
/// serves every scene.
/// </summary>
public class SocialNetworksHUD : MonoBehaviour
{
	// Private variables
	
	private const float BUTTON_SIZE = 0.1f; // of the screen width
	private const float BUTTON_BORDER = 0.015f; // of the screen width
	private const float NOTIFICATION_TIME = 3.0f;
	private const float NOTIFICATION_POS_Y = 0.75f; // of the screen height
	// One entry per network: the style of its button and its share page, which the escaped message ends
	// (Facebook's page also links the game's site, the same link as Main3D's)
	private readonly string[] buttonStyles = { "FacebookButton", "TwitterButton" };
	private readonly string[] shareURLs = {
		"http://www.facebook.com/sharer.php?u=http%3A%2F%2Fwww.game.example&t=",
		"http://twitter.com/intent/tweet?text="
	};
	private GUISkin skin;
	private bool showButtons = false;
	private string message = string.Empty;
	private string notificationText = string.Empty;
	private float notificationEndTime = 0;
	
	void Awake ()
	{
		// Stays from scene to scene, as the LevelList does
		DontDestroyOnLoad (gameObject);
	}
	
	// Use this for initialization
	void Start ()
	{
		skin = Resources.Load ("DefaultSkin") as GUISkin;
		useGUILayout = false;
	}
	
	void OnGUI ()
	{
		GUI.skin = skin;
		
		if (showButtons) {
			for (int i = 0; i < buttonStyles.Length; i++) {
				if (GUI.Button (GetButtonRect (i), string.Empty, skin.GetStyle (buttonStyles[i]))) {
					// The message is escaped so spaces, & and # stay inside the one query value
					// the URL ends with.
					Application.OpenURL (shareURLs[i] + System.Uri.EscapeDataString (message));
				}
			}
		}
		
		// Shows for NOTIFICATION_TIME seconds after the last DisplayNotification; a new call
		// replaces the text and restarts the time.
		if (Time.time < notificationEndTime) {
			GUIHelper.AdjustFontSize (GUI.skin);
			Vector2 size = GUIHelper.CalculateLabelSize (notificationText);
			// Centred horizontally, with its middle at 75% of the screen height down from the top.
			Rect position = new Rect (Screen.width * 0.5f - size.x * 0.5f, Screen.height * NOTIFICATION_POS_Y - size.y * 0.5f, size.x, size.y);
			// The outline is drawn first so the label lands on top of it.
			GUIHelper.drawBlackTextOutLinesForLabel (notificationText, position);
			// Let Unity fill in actual color from style
			GUI.Label (position, notificationText);
		}
	}
	
	// Public functions
	
	public void InitializeHUD (bool showButtons, string message)
	{
		this.showButtons = showButtons;
		this.message = message;
	}
	
	public void HideButtons ()
	{
		showButtons = false;
	}
	
	public void DisplayNotification (string text)
	{
		notificationText = text;
		notificationEndTime = Time.time + NOTIFICATION_TIME;
	}
	
	// True in the frame in which a press ended on a share button. Called from Update,
	// before this frame's OnGUI, so it tests the press position against the buttons itself.
	public bool SocialButtonPressed ()
	{
		if (!showButtons) {
			return false;
		}
		
		Vector2 position;
		// Touch not game
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			if (Input.touchCount == 0) {
				return false;
			}
			Touch touch = Input.GetTouch(0);
			// Only the frame in which the first touch lifts counts as a press.
			if (touch.phase != TouchPhase.Ended) {
				return false;
			}
			position = touch.position;
		} else {
			if (!Input.GetMouseButtonUp(0)) {
				return false;
			}
			position = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
		}
		
		// GUI y runs down from the top of the screen
		position.y = Screen.height - position.y;
		for (int i = 0; i < buttonStyles.Length; i++) {
			if (GetButtonRect (i).Contains (position)) {
				return true;
			}
		}
		return false;
	}
	
	// Private functions
	
	// Share buttons in a row at the bottom left corner
	private Rect GetButtonRect (int index)
	{
		float size = BUTTON_SIZE * Screen.width;
		float border = BUTTON_BORDER * Screen.width;
		// On a 1000 px wide screen a button is 100 px square with a 15 px border. Button 0 is at x
		// 15, button 1 at x 130, and both are at y = height - 115.
		return new Rect (border + index * (size + border), Screen.height - size - border, size, size);
	}
}
