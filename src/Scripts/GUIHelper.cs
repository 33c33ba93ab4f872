/*
 * Keeps a static table of six fonts, loaded once by InitFonts, and maps the current screen width
 * to an index in it so each Adjust method can swap a skin's font. It also measures label text with
 * the skin's label style, draws a black outline from eight offset labels, and scales a background
 * to cover the screen. InitFonts must run before any Adjust or Fetch call, or the table still
 * holds nulls.
 */
using UnityEngine;

public class GUIHelper {
	
	public static readonly Vector2 referenceResolution = new Vector2(960f, 640f);
	
	static Font[] fonts = new Font[6];
	
	public static void InitFonts(){
		fonts[0] = Resources.Load("Fonts/lt_70002") as Font;
		fonts[1] = Resources.Load("Fonts/lt_70002medium") as Font;
		fonts[2] = Resources.Load("Fonts/lt_70002big") as Font;
		fonts[3] = Resources.Load("Fonts/lt_70002huge480") as Font;
		fonts[4] = Resources.Load("Fonts/lt_70002huge960") as Font;
		fonts[5] = Resources.Load("Fonts/lt_70002huge961") as Font;
	}
	
	public static bool UseBigFont() {
		return Mathf.Max(Screen.width, Screen.height) >= 800;
	}
	
	/// <summary>
	/// Uses width only, so height never matters: 480 gives 0, 800 gives 1, 1024 gives 2.
	/// </summary>
	public static int GetFontSize() {
		if (Screen.width <= 480) return 0; // <= 480x320
		if (Screen.width <= 960) return 1; // <= 960x640
		return 2; // > 960x640
	}
	
	public static int GetFontHuge() {
		if (Screen.width <= 480) return 3; // <= 480x320
		return 5; // > 480x320
	}
	
	public static int GetFontMedium() {
		if (Screen.width <= 480) return 0; // <= 480x320
		if (Screen.width <= 960) return 2; // <= 960x640
		return 3; // > 960x640
	}
	
	public static void AdjustFontSize(GUISkin skin) {
		int idx = GetFontSize();
		
		if (skin.font != fonts[idx]) {
			skin.font = fonts[idx];
		}
	}
	
	public static Font FetchFont(){
		int idx = GetFontSize();
		
		return fonts[idx];
	}
	
	public static void AdjustHugeFont(GUISkin skin) {
		int idx = GetFontHuge();
		
		if (skin.font != fonts[idx]) {
			skin.font = fonts[idx];
		}
	}
	
	public static void AdjustMediumFont(GUISkin skin) {
		int idx = GetFontMedium();
		
		if (skin.font != fonts[idx]) {
			skin.font = fonts[idx];
		}
	}
	
	public static Vector2 CalculateLabelSize(string text)
	{
		return GUI.skin.GetStyle("label").CalcSize(new GUIContent(text));
	}
	
	/// <summary>
	/// Draws the text in black at all eight one-pixel offsets around r, clockwise from the
	/// top-left, then restores GUI.color; the text itself is not drawn here.
	/// </summary>
	public static void drawBlackTextOutLinesForLabel(string currentText, Rect r){
		Color originalColor = GUI.color;
		GUI.color = Color.black;
		int offset = 1;
		
		r.x -= offset;
		r.y -= offset;
		
		GUI.Label(r, currentText);
		
		r.x += offset;
		
		GUI.Label(r, currentText);
		
		r.x += offset;
		
		GUI.Label(r, currentText);
		
		r.y += offset;
		
		GUI.Label(r, currentText);
		
		r.y += offset;
		
		GUI.Label(r, currentText);
		
		r.x -= offset;
		
		GUI.Label(r, currentText);
		
		r.x -= offset;
		
		GUI.Label(r, currentText);
		
		r.y -= offset;
		
		GUI.Label(r, currentText);
		GUI.color = originalColor;
	}
	
	public static void drawBGImage(Texture2D background) {
		// Fits the 960x640 reference to the screen height first; if that is narrower than the
		// screen, it refits to the width and aligns to the bottom, cropping the top. On 1136x640
		// the first width is 960, so ratio becomes about 1.183, height about 757, drawn at y of
		// about -117.
		float ratio = Screen.height / referenceResolution.y;
		float width = referenceResolution.x * ratio;
    	float height = referenceResolution.y * ratio;
		
		if (width < Screen.width) {
			ratio = Screen.width / referenceResolution.x;
			width = referenceResolution.x * ratio;
	    	height = referenceResolution.y * ratio;
			GUI.DrawTexture(new Rect(Screen.width * 0.5f - width * 0.5f, Screen.height - height, width, height), background);
		} else {		
	    	GUI.DrawTexture(new Rect(Screen.width * 0.5f - width * 0.5f, Screen.height * 0.5f - height * 0.5f, width, height), background);
		}
	}
}
