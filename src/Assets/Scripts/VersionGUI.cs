/*
 * Static debug overlay for use inside a GUI pass, drawn only while GameController.debug is set. It
 * shows the build version from the "version" text resource, rotated 90 degrees, while time is
 * paused or during the first 10 s outside the editor. It also shows an average frame rate that is
 * updated about once a second.
 */
using UnityEngine;

public class VersionGUI
{
  public static string version = string.Empty;
  private static string fpsText = string.Empty;
  private static bool loaded = false;

  public static void DrawGUI()
  {
    if (GameController.debug) {
      if (Time.timeScale == 0f || (Time.realtimeSinceStartup < 10f && Application.platform != RuntimePlatform.WindowsEditor)) {
        if (!loaded) {
          loaded = true;
          // The resource is read only on the first display, even if it is missing.
          TextAsset txt = Resources.Load("version", typeof(TextAsset)) as TextAsset;
          if (txt != null && txt.text != null) {
            version = txt.text;
          }
        }
        GUIUtility.RotateAroundPivot(90f, new Vector2(Screen.width * 0.04f, 0f));
        GUI.Label(new Rect(Screen.width * 0.06f, 0f, Screen.width, 40f), version);
      }
    }

    if (GameController.debug) {
      fpsTimeLeft -= Time.deltaTime;
      // Adds the frame rate for each call, scaled by timeScale. Sixty calls at 1/60 s with
      // timeScale 1 add up to 3600, which averages to 60.
      fpsAccum += Time.timeScale / Time.deltaTime;
      ++fpsFrames;
      if (fpsTimeLeft <= 0f) {
        float fps = fpsAccum / fpsFrames;
        fpsText = System.String.Format("{0:F2}", fps);
        fpsTimeLeft = 1f;
        fpsAccum = 0;
        fpsFrames = 0;
      }
      Color origCol = GUI.color;
      GUI.color = Color.cyan;
      GUI.Label(new Rect(0f, Screen.height * 0.5f, 200f, 50f), fpsText);
      GUI.color = origCol;
    }
  }

  private static int fpsFrames   = 0;
  private static float fpsTimeLeft = 0f;
  private static float fpsAccum = 0f;
}
