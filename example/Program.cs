using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

// The host's part of the game (what Unity does): builds the scenes, runs frames, feeds input and prints the screen.
// Options: --platform NAME, --device MODEL, --lite, --debug, --prefs FILE. Commands on standard input, one a line.
public class Host {
	static readonly string[] MenuScripts = { "Main3D", "EpisodeSelectionMenu3D", "LevelSelectionMenu3D", "Credits3D", "AudioMenu", "CutSceneFinale", "EulaGUI" };
	int soundsSeen;

	public Host(string[] args) {
		Player.Reset();
		for (int i = 0; i < args.Length; i++) {
			switch (args[i]) {
			case "--platform":
				// args[++i] takes the option's value. A missing value or an unknown platform name
				// throws, and Main does not catch it.
				Player.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true);
				break;
			case "--device":
				// The Android configuration is a device: with a Sony R800 the slide keyboard reads open.
				Player.DeviceModel = args[++i];
				if (Player.DeviceModel.Contains("R800")) {
					Player.AndroidFields["navigationHidden"] = 1;
					Player.AndroidFields["hardKeyboardHidden"] = 1;
				}
				break;
			case "--lite":
				GameController.liteVersion = true;
				break;
			case "--debug":
				GameController.debug = true;
				break;
			case "--prefs":
				PlayerPrefs.FilePath = args[++i];
				break;
			default:
				throw new ArgumentException("unknown option " + args[i]);
			}
		}
		Player.RegisterScene("SplashScreen", MenuScene.Build);
		for (int n = 1; n <= 6; n++) {
			string name = "CutSceneEpisode" + n + "End";
			// name is declared inside the loop so each lambda keeps its own scene name. The for
			// variable n is shared by all iterations, and capturing it would leave every lambda
			// with its final value.
			Player.RegisterScene(name, () => LevelScenes.BuildGalaxyEnd(name));
		}
		Player.RegisterScene("CutScene_Finale3d", LevelScenes.BuildFinale);
		Player.DefaultScene = LevelScenes.BuildLevel;
		Player.Start("SplashScreen");
		Player.Frame();
	}

	// Runs one command; false when the game has quit.
	public bool Run(string line) {
		// Runs of spaces are dropped, and rest joins the remaining words with single spaces, so an
		// object name with two spaces in a row can never be matched.
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		string rest = string.Join(" ", words.Skip(1));
		switch (words[0]) {
		case "frames":
			Player.Frames(int.Parse(rest, CultureInfo.InvariantCulture));
			break;
		case "click":
			Click(rest);
			break;
		case "tap":
			Tap(rest);
			break;
		case "drag":
			Drag(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
			break;
		case "key":
			// Press and release fall in separate frames.
			Player.KeyDown(rest);
			Player.Frame();
			Player.KeyUp(rest);
			Player.Frame();
			break;
		case "bounce":
		case "trigger":
			GameObject ball = GameController.getBall(), other = GameObject.Find(rest);
			if (ball == null || other == null) {
				Player.Print("no " + (ball == null ? "ball" : rest));
				break;
			}
			if (words[0] == "bounce") Player.Collide(ball, other);
			else Player.Trigger(ball, other);
			// A ball takes its time between two bounces
			Player.Frames(10);
			break;
		case "send":
			GameObject target = GameObject.Find(words[1]);
			if (target == null) Player.Print("no " + words[1]);
			else target.SendMessage(words[2], words.Length > 3 ? Parse(words[3]) : null, SendMessageOptions.DontRequireReceiver);
			Player.Frame();
			break;
		case "orient":
			Player.Orient((DeviceOrientation)Enum.Parse(typeof(DeviceOrientation), rest, true));
			Player.Frame();
			break;
		case "screen":
			// With names, only those objects are printed and the overview is skipped.
			if (words.Length == 1) Screen();
			foreach (string name in words.Skip(1)) Where(name);
			break;
		case "quit":
			return false;
		default:
			Player.Print("unknown command: " + words[0]);
			break;
		}
		PrintSounds();
		// Stops the input loop in Main once the game has asked to quit.
		return !Player.QuitRequested;
	}

	static object Parse(string word) {
		bool b;
		int i;
		// Order matters: "true" is always a bool and "12" an int, even if an object has that name.
		// A word that is neither and names no active object is passed on as the string.
		if (bool.TryParse(word, out b)) return b;
		if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		GameObject go = GameObject.Find(word);
		return go != null ? (object)go : word;
	}

	void PrintSounds() {
		// soundsSeen counts the entries already printed, so each command prints only those added
		// since.
		if (AudioSource.Played.Count > soundsSeen) Player.Print("sounds: " + string.Join(", ", AudioSource.Played.Skip(soundsSeen)));
		soundsSeen = AudioSource.Played.Count;
	}

	static void Press(Vector2 point) {
		Player.PointerDown(point);
		Player.Frame();
		Player.PointerUp();
		Player.Frames(2);
	}

	// A GUI button drawn in the last frame, by its text or its style name.
	static void Click(string what) {
		// Matching ignores case and tries both text and style; of several matches, the last one
		// drawn is taken.
		GuiRecord button = GUI.LastFrame.LastOrDefault(r => r.kind == "button" && (string.Equals(r.text, what, StringComparison.OrdinalIgnoreCase) || string.Equals(r.style, what, StringComparison.OrdinalIgnoreCase)));
		if (button == null) {
			Player.Print("no button " + what);
			return;
		}
		// GUI rects count y from the top and screen points from the bottom, so the centre's y is
		// flipped. With a screen 480 high, a rect at y 100 and 40 high is pressed at 480 - 120 =
		// 360.
		Press(new Vector2(button.rect.x + button.rect.width / 2, UnityEngine.Screen.height - (button.rect.y + button.rect.height / 2)));
	}

	// Press and release on the screen point of a game object (by name, or a menu item by its text).
	static void Tap(string name) {
		GameObject go = GameObject.Find(name);
		if (go == null) {
			// The fallback takes only visible menu items, so a hidden item with the same text is
			// not tapped.
			MenuItem3D item = ((MenuItem3D[])UnityEngine.Object.FindObjectsOfType(typeof(MenuItem3D))).FirstOrDefault(m => m.LevelText == name && Visible(m));
			if (item != null) go = item.gameObject;
		}
		if (go == null || Camera.main == null) {
			Player.Print("no " + name);
			return;
		}
		// Aims at the collider's centre, else the renderer's, else the transform position.
		Vector3 at = go.collider != null ? go.collider.bounds.center : go.renderer != null ? go.renderer.bounds.center : go.transform.position;
		Press(Camera.main.WorldToScreenPoint(at));
	}

	static void Drag(float dx, float dy) {
		Vector2 from = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
		Player.PointerDown(from);
		Player.Frame();
		const int steps = 5;
		for (int i = 1; i <= steps; i++) {
			// Five even steps from the screen centre: a drag of 100 across moves to 20, 40, 60, 80
			// and 100, one frame each.
			Player.PointerMove(from + new Vector2(dx * i / steps, dy * i / steps));
			Player.Frame();
		}
		Player.PointerUp();
		Player.Frame();
	}

	static bool Visible(MenuItem3D item) {
		Renderer r = item is LevelItem3D ? ((LevelItem3D)item).background.renderer : item.GetComponentInChildren<Renderer>();
		return r != null && r.isVisible;
	}

	static string Name(Material m) { return m == null ? "-" : m.name.Replace(" (Instance)", ""); }

	void Screen() {
		Camera cam = Camera.main;
		Player.Print("orientation " + UnityEngine.Screen.orientation + ", time scale " + Time.timeScale.ToString(CultureInfo.InvariantCulture));
		Player.Print("camera " + (cam == null ? "none" : cam.name + " at " + cam.transform.position));
		GameObject levelObject = GameController.getLevel();
		if (levelObject != null) Player.Print("level " + levelObject.transform.eulerAngles.y.ToString("F0", CultureInfo.InvariantCulture) + " degrees, " + Ball.HitCount + " bounces");
		if (cam != null) {
			IEnumerable<string> menus = MenuScripts.Where(s => { Behaviour b = cam.GetComponent(s) as Behaviour; return b != null && b.enabled; });
			Player.Print("menus enabled: " + string.Join(" ", menus));
		}
		foreach (MenuItem3D item in ((MenuItem3D[])UnityEngine.Object.FindObjectsOfType(typeof(MenuItem3D))).Where(Visible)) {
			LevelItem3D level = item as LevelItem3D;
			if (level == null) {
				Player.Print("3D galaxy \"" + item.LevelText + "\"");
				continue;
			}
			// Stars 1 to 3 are counted by enabled renderers; the fourth shows as "+1".
			int stars = new[] { level.starObject1, level.starObject2, level.starObject3 }.Count(s => s.renderer.enabled);
			Player.Print("3D level " + item.LevelText + ": " + Name(level.background.renderer.sharedMaterial) + ", stars " + stars + (level.starObject4.renderer.enabled ? "+1" : ""));
		}
		GuiRecord previous = null;
		foreach (GuiRecord r in GUI.LastFrame) {
			// A label drawn again around itself is its outline
			bool outline = previous != null && r.kind == "label" && previous.kind == r.kind && previous.text == r.text && Math.Abs(previous.rect.x - r.rect.x) <= 2 && Math.Abs(previous.rect.y - r.rect.y) <= 2;
			if (!outline) Player.Print("gui " + r);
			previous = r;
		}
	}

	// Where a game object is: its transform and state.
	static void Where(string name) {
		GameObject go = GameObject.Find(name);
		if (go == null) {
			Player.Print(name + ": none active");
			return;
		}
		Transform t = go.transform;
		Player.Print(name + ": position " + t.position + ", rotation " + t.eulerAngles + ", scale " + t.localScale
			+ (go.renderer != null ? ", renderer " + (go.renderer.enabled ? "on" : "off") : ""));
	}

	static void Main(string[] args) {
		Host host = new Host(args);
		string line;
		while ((line = Console.ReadLine()) != null) {
			Player.Print("> " + line);
			if (!host.Run(line)) break;
		}
	}
}
