/*
 * Shows a galaxy-complete screen. It fades in from black, draws a centred title near the top and a
 * text near the bottom, and waits for a touch or mouse release. A release in the normal phase that
 * is not a social button press destroys the worm hole and starts a fade-out to black. When fully
 * black it loads level 0 of the next episode if there is one, otherwise it opens the episodes
 * menu. The phase field is shared by Update, which starts the fade-out, and OnGUI, which runs the
 * fades.
 */
using UnityEngine;

public class GalaxyCompleteHUD : MonoBehaviour
{
	// Private variables
	
	Phase phase = Phase.FadeIn;
	/// <summary>
	/// Alpha change per second, so a full fade takes about 1 / 0.6 ≈ 1.67 seconds.
	/// </summary>
	private const float SCREEN_FADE_SPEED = 0.6f;
	private Texture2D background;
	/// <summary>
	/// Starts at 1, so the screen begins fully covered by the black overlay.
	/// </summary>
	private float alpha = 1;
	private SocialNetworksHUD socialHUD = null;
	private GUISkin skin;
	
	// Public variables
	
	public enum Phase { FadeIn, Normal, FadeOut };
	public float titlePosY = 10;
	public string titleText = "Galaxy Complete";
	public float endTextPosY = 10;
	public string endText = "Another text";
	public string socialGalaxyID = "Galaxy";
	public Color GUIColor = Color.white;
	// Use this for initialization
	void Start ()
	{
		skin = Resources.Load ("DefaultSkin") as GUISkin;   
		useGUILayout = false;
		
		GameObject cam = GameObject.Find ("OldMainCamera");
		if (cam) {
			
			cam.camera.enabled = false;
			cam.GetComponent<AudioListener> ().enabled = false;
		}
		
		// A single black pixel, stretched over the whole screen in OnGUI.
		background = new Texture2D (1, 1);
		background.SetPixel (0, 0, new Color (0f, 0f, 0f, 1f));
		background.Apply ();
		GameController.GetSocialHUD ().InitializeHUD (true, "Completed " + socialGalaxyID + " in AstroComet");
		socialHUD = GameController.GetSocialHUD ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Check social button first (before other stuff happens)
		if (pressEnded ()) {
			// A social button press takes precedence and consumes the release.
			if (socialHUD && socialHUD.SocialButtonPressed ()) {
				return;
			}
			
			// Presses during either fade are ignored.
			if (phase == Phase.Normal) {
				// Destroy worm hole
				GameObject worm = GameObject.FindWithTag ("WormHole");
				if (worm) {
					Destroy (worm);
				}
				phase = Phase.FadeOut;
				// Reset to 0 so the fade-out starts from fully transparent.
				alpha = 0;
				socialHUD.HideButtons ();
			}
		}
	}
	
	void OnGUI ()
	{
		GUI.skin = skin;
		Color previousColor = GUI.color;
		
		if (phase == Phase.FadeOut) {
			// Once alpha passes 1 it is no longer increased.
			if (alpha <= 1) {
				alpha += SCREEN_FADE_SPEED * Time.deltaTime;
				if (alpha >= 1) {
					// GotoNextEpisode decides which branch runs: true loads the first level of the
					// current path, false returns to the episodes menu.
					if (GameController.GetLevelList ().GotoNextEpisode ()) {
						GameController.GetLevelList ().ChangeLevelTo (GameController.GetLevelList ().currentPath, 0, false);
					} else {
						GameController.ActivateMenuInsideGame (GameController.TargetMenu.Episodes);
						MenuMover.menuDirection = MenuMover.MenuDirection.toEpisode;
					}
				}
			}
		} else if (phase == Phase.FadeIn) {
			alpha -= SCREEN_FADE_SPEED * Time.deltaTime;
			if (alpha <= 0) {
				phase = Phase.Normal;
			}
		}
		
		GUIHelper.AdjustHugeFont (GUI.skin);
		Vector2 size = GUIHelper.CalculateLabelSize (titleText);
		Rect position;
		// titlePosY is given in reference-resolution pixels and scaled to the screen, so 10 on a
		// reference height of 480 becomes 20 on a 960-pixel-high screen.
		position = new Rect (Screen.width * 0.5f - size.x * 0.5f, ((titlePosY / GUIHelper.referenceResolution.y) * Screen.height), size.x, size.y);
		GUIHelper.drawBlackTextOutLinesForLabel (titleText, position);
		// Let Unity fill in actual color from style
		GUI.Label (position, titleText);
		
		GUIHelper.AdjustFontSize (GUI.skin);
		size = GUIHelper.CalculateLabelSize (endText);
		// endTextPosY is measured up from the bottom edge, past the label's own height.
		position = new Rect (Screen.width * 0.5f - size.x * 0.5f, Screen.height - size.y - ((endTextPosY / GUIHelper.referenceResolution.y) * Screen.height), size.x, size.y);
		GUIHelper.drawBlackTextOutLinesForLabel (endText, position);
		// Let Unity fill in actual color from style
		GUI.Label (position, endText);
		
		// The overlay is drawn last with the current alpha, so it covers both texts while fading.
		GUI.color = new Color (previousColor.r, previousColor.g, previousColor.b, alpha);
		if (background) {
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), background);
		}
		
		GUI.color = previousColor;
	}
	
	// Private functions
	private bool pressEnded ()
	{
		// Touch not game
	    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			// On these platforms only the first touch is checked, and only the frame it ends
			// counts.
			if (Input.touchCount > 0) {
				Touch touch = Input.GetTouch(0);
				return (touch.phase == TouchPhase.Ended);
            }
			return false;
	    }
		// Elsewhere a release of the left mouse button counts.
		return Input.GetMouseButtonUp(0);
	}

	private void WormHoleDestroyedHandler() {
		// Hands input back to the main camera through a message.
		Camera.main.SendMessage("EnableInput");
	}
}
