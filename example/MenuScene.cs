/*
 * Builds the menu scene's objects in code. It creates a persistent social HUD holder, a LevelList
 * with its sounds and wormhole transition template, and a BG object whose MenuMover holds one
 * anchor Transform per camera stop. It then adds the 3D buttons, the galaxy icons and a
 * downward-looking main camera that carries every menu script. The private helpers build each
 * piece: Part makes a renderer object, Sized gives it a two-vertex mesh of a given size, Button
 * adds a collider parent around such a mesh, and Point makes an anchor. Order matters: the
 * buttons, icons and templates exist before the camera's scripts are added and handed references
 * to them.
 */
using UnityEngine;
using System.Collections.Generic;

// Builds the scene "SplashScreen": the 3D menus, the LevelList and the social HUD.
// Camera positions (the camera looks straight down): main menu (0,0,-60), episodes (0,0,0),
// settings (-60,0,-60), credits (60,0,-60), the levels of galaxy i (60*i-180,0,60).
static class MenuScene {
	public static void Build() {
		// Kept across menu reloads: made only once
		if (!GameObject.FindWithTag("SocialNetwork")) {
			GameObject social = new GameObject("SocialNetwork");
			// This tag is what the FindWithTag check above looks for on the next Build, so
			// changing either string lets a second copy be made.
			social.tag = "SocialNetwork";
			social.AddComponent<SocialNetworksHUD>();
			Object.DontDestroyOnLoad(social);
		}

		// Made every time; the later copies destroy themselves in LevelList.Start
		GameObject levelListObj = new GameObject("LevelList");
		LevelList levelList = levelListObj.AddComponent<LevelList>();
		// The wormhole object is built once per Build by MakeWormHole and passed through
		// Player.Asset before LevelList stores it as its transitionPrefab.
		levelList.transitionPrefab = MakeWormHole();
		// Clips numbers its names from 1, so this gives menu_click1 and menu_click2, each 0.5 s
		// long; the fourth-star sound has a single clip.
		levelList.menuClickClips = Clips("menu_click", 2);
		levelList.menuReceiveStarClips = Clips("menu_receive_star", 2);
		levelList.menuFourthStarClips = Clips("menu_fourth_star", 1);
		levelList.menuFailedClips = Clips("menu_failed", 2);
		SongPlayer songPlayer = levelListObj.AddComponent<SongPlayer>();
		songPlayer.defaultPoing = new AudioClip("poing", 0.5f);
		// The 60 s ambient clip is only assigned here and not started, unlike the menu song below,
		// which Play starts at once.
		levelListObj.AddComponent<AudioSource>().clip = new AudioClip("ambient", 60f);

		// Menu positions
		GameObject bg = new GameObject("BG");
		MenuMover mover = bg.AddComponent<MenuMover>();
		// BG stays at the origin with no rotation or scale, so each anchor's local position equals
		// its world position, matching the camera stops in the header.
		mover.CamEpisodePos = Point("CamEpisodePos", bg, new Vector3(0, 0, 0));
		mover.CamCreditsPos = Point("CamCreditsPos", bg, new Vector3(60, 0, -60));
		mover.CamSettingsPos = Point("CamSettingsPos", bg, new Vector3(-60, 0, -60));
		// Seven slots, one per galaxy icon built below; slot i is named CamLevelPos(i+1).
		mover.CamLevelPositions = new Transform[7];
		for (int i = 0; i < 7; i++) {
			// Worked numbers: i = 0 gives (-180,0,60) for galaxy 1, and i = 6 gives (180,0,60) for
			// galaxy 7, with stops 60 apart along x.
			mover.CamLevelPositions[i] = Point("CamLevelPos" + (i + 1), bg, new Vector3(60 * i - 180, 0, 60));
		}

		GameObject bgLight = new GameObject("BGLight");
		bgLight.AddComponent<Light>();

		GameObject menuSong = new GameObject("MenuSong");
		AudioSource song = menuSong.AddComponent<AudioSource>();
		song.clip = new AudioClip("MenuSong", 120f);
		// Unlike the LevelList's ambient source, this song starts playing as soon as the scene is
		// built.
		song.Play();

		// The intro text of 1-1, below the camera's game position (-10,-30,50)
		GameObject introText = Part("IntroText", null, new Vector3(-10, -42, 50), new Vector3(8, 1, 6), "intro_text");
		// The 30 s clip rides on the text object itself, so whatever plays it finds it through
		// that object; it is not started here.
		introText.AddComponent<AudioSource>().clip = new AudioClip("IntroText", 30f);

		// The credits roll: seen from the credits position, it moves +16 along z out of view
		Part("Credits", null, new Vector3(60, -10, -64), new Vector3(8, 1, 6), Tinted("credits", "_TintColor", new Color(1, 1, 1, 1)));

		// Main menu buttons, 20 below the main menu position
		GameObject episodeButton = Button("EpisodesButton", new Vector3(0, -20, -58), new Vector3(6, 1, 4));
		GameObject settingsButton = Button("SettingsButton", new Vector3(-5, -20, -68), new Vector3(3, 1, 3));
		GameObject creditsButton = Button("CreditsButton", new Vector3(-5, -20, -64), new Vector3(3, 1, 3));
		GameObject exitButton = Button("ExitButton", new Vector3(5, -20, -68), new Vector3(3, 1, 3));

		// The seven galaxies, placed by the episode menu
		List<GameObject> episodeIcons = new List<GameObject>();
		for (int i = 0; i < 7; i++) {
			GameObject icon = new GameObject("Episode" + (i + 1));
			icon.tag = "3DButton";
			// The BoxCollider keeps its default size and is scaled by this 8x1x8 local scale, so
			// the hit area spans 8 by 8 in x and z.
			icon.transform.localScale = new Vector3(8, 1, 8);
			icon.AddComponent<BoxCollider>();
			// The Info child sits at the icon's origin with scale one, so it inherits the icon's
			// 8x1x8 scale; its material is episode1 to episode7.
			icon.AddComponent<EpisodeItem3D>().infoObject = Part("Info", icon, Vector3.zero, Vector3.one, "episode" + (i + 1));
			// This hides the icon and its Info child together; the episode menu has to reactivate
			// them when it lays them out.
			icon.SetActiveRecursively(false);
			episodeIcons.Add(icon);
		}

		// Prefabs of the sliding menus
		GameObject backButton = Player.Asset(Button("BackButton", Vector3.zero, new Vector3(6, 1, 6)));
		// The BlipIcon mesh is 0.3 by 0.3 in x and z and flat in y, so its bounds run from
		// (-0.15,0,-0.15) to (0.15,0,0.15).
		GameObject blipIcon = Player.Asset(Sized(Part("BlipIcon", null, Vector3.zero, Vector3.one, "blip"), new Vector3(0.3f, 0, 0.3f)));
		// A single material instance is shared by both sliding menus, so a change made through one
		// menu's reference shows in the other.
		Material pageMaterial = new Material("menu_page");

		GameObject mainCamera = new GameObject("MainCamera");
		mainCamera.tag = "MainCamera";
		mainCamera.transform.position = new Vector3(0, 0, -60);
		// Euler(90,0,0) turns forward (0,0,1) into (0,-1,0), so the camera looks down -y. This is
		// why the buttons sit at y = -20 and the menus lie in the x-z plane.
		mainCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<AudioListener>();
		mainCamera.AddComponent<AudioSource>();
		mainCamera.AddComponent<LCSceneBase>();

		Main3D main = mainCamera.AddComponent<Main3D>();
		main.creditsButton = creditsButton;
		main.episodeMenuButton = episodeButton;
		main.exitButtonAndroid = exitButton;
		main.settingsButton = settingsButton;

		// The other menus wait until Main3D.Start or a menu enables them
		EpisodeSelectionMenu3D episodes = mainCamera.AddComponent<EpisodeSelectionMenu3D>();
		// This is the same Transform as the mover's episode anchor, not a copy, so moving that
		// anchor moves this menu position too.
		episodes.menuPos = mover.CamEpisodePos;
		episodes.backButton = backButton;
		episodes.blipIcon = blipIcon;
		episodes.pageMaterial = pageMaterial;
		episodes.episodeIcons = episodeIcons;
		episodes.x_epItemList = new List<MenuPage3D>();
		// The episode, level, credits, audio and finale scripts are all switched off right after
		// being added. Main3D, LCSceneBase and EulaGUI stay enabled.
		episodes.enabled = false;

		LevelSelectionMenu3D levels = mainCamera.AddComponent<LevelSelectionMenu3D>();
		// Each built level-item template becomes this menu's menuObject.
		levels.menuObject = MakeLevelItem();
		levels.backButton = backButton;
		levels.blipIcon = blipIcon;
		levels.pageMaterial = pageMaterial;
		levels.enabled = false;

		mainCamera.AddComponent<Credits3D>().enabled = false;
		mainCamera.AddComponent<AudioMenu>().enabled = false;

		CutSceneFinale finale = mainCamera.AddComponent<CutSceneFinale>();
		finale.textPlane = introText;
		finale.enabled = false;

		// The 4x4 texture carries only the name eula_bg and no pixel data set here.
		Texture2D eulaBackground = new Texture2D(4, 4);
		eulaBackground.name = "eula_bg";
		mainCamera.AddComponent<EulaGUI>().bgTexture = eulaBackground;
	}

	// The level transition: faded in and out through the colours of its renderers
	static GameObject MakeWormHole() {
		GameObject wormHole = new GameObject("WormHole");
		// The root and both child parts carry the WormHole tag.
		wormHole.tag = "WormHole";
		wormHole.AddComponent<WormHoleTransition>();
		wormHole.AddComponent<AudioSource>().clip = new AudioClip("wormhole", 3f);
		// The background is 20x20 and uses _Color at alpha 0.8. The glow sits 1 higher in y,
		// closer to the downward-looking camera, at 10x10 and uses _TintColor at half grey and
		// alpha 0.5. The two colours therefore live under different property names.
		Part("WormHoleBG", wormHole, Vector3.zero, new Vector3(20, 1, 20), Tinted("wormhole_bg", "_Color", new Color(1, 1, 1, 0.8f))).tag = "WormHole";
		Part("WormHoleGlow", wormHole, new Vector3(0, 1, 0), new Vector3(10, 1, 10), Tinted("wormhole_glow", "_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f))).tag = "WormHole";
		return Player.Asset(wormHole);
	}

	// One level of the level grid
	static GameObject MakeLevelItem() {
		GameObject item = new GameObject("LevelItem");
		item.tag = "3DButton";
		// The 4x1x4 collider matches the background's 4x1x4 scale, so the clickable area covers
		// the whole icon.
		item.AddComponent<BoxCollider>().size = new Vector3(4, 1, 4);
		LevelItem3D level = item.AddComponent<LevelItem3D>();
		level.background = Part("Background", item, Vector3.zero, new Vector3(4, 1, 4), "icon");
		// The three stars line up along z = -2 at x -1.5, 0 and 1.5. The bonus star sits opposite
		// at z = +2. All stars sit 0.1 above the background so they are drawn nearer the camera.
		level.starObject1 = Part("Star1", item, new Vector3(-1.5f, 0.1f, -2), Vector3.one, "star");
		level.starObject2 = Part("Star2", item, new Vector3(0, 0.1f, -2), Vector3.one, "star");
		level.starObject3 = Part("Star3", item, new Vector3(1.5f, 0.1f, -2), Vector3.one, "star");
		level.starObject4 = Part("Star4", item, new Vector3(0, 0.1f, 2), Vector3.one, "star_bonus");
		// The digits sit 0.2 up, above the stars, with Digit1 at x +0.6 and Digit2 at x -0.6, each
		// 1x1x2.
		level.digit1 = Part("Digit1", item, new Vector3(0.6f, 0.2f, 0), new Vector3(1, 1, 2), "digit");
		level.digit2 = Part("Digit2", item, new Vector3(-0.6f, 0.2f, 0), new Vector3(1, 1, 2), "digit");
		level.iconMaterial = new Material("icon");
		level.lockMaterial = new Material("lock");
		level.skippedMaterial = new Material("skipped");
		// level.digits must already hold at least 10 slots when the component is added; slot i
		// gets a 16x32 texture named after the digit i.
		for (int i = 0; i < 10; i++) {
			Texture2D digit = new Texture2D(16, 32);
			digit.name = i.ToString();
			level.digits[i] = digit;
		}
		return Player.Asset(item);
	}

	// A button that a ray hits: the collider on the parent, the renderer on child(0) (scale 1, Xperia scales it)
	static GameObject Button(string name, Vector3 position, Vector3 size) {
		GameObject button = new GameObject(name);
		button.transform.position = position;
		// The collider lives on the parent at the full size, while the child mesh keeps scale one
		// and gets the same size from Sized. For example, EpisodesButton 6x1x4 gives mesh bounds
		// (-3,-0.5,-2) to (3,0.5,2).
		button.AddComponent<BoxCollider>().size = size;
		// The child is named name + "Mesh" and uses a material of the button's own name.
		Sized(Part(name + "Mesh", button, Vector3.zero, Vector3.one, name), size);
		return button;
	}

	// Gives a renderer a mesh of that size
	static GameObject Sized(GameObject go, Vector3 size) {
		Mesh mesh = go.AddComponent<MeshFilter>().mesh;
		// Two opposite corners at plus and minus half the size are enough to set the bounds.
		// RecalculateBounds is needed because setting the vertices alone does not update them.
		mesh.vertices = new Vector3[] { size * -0.5f, size * 0.5f };
		mesh.RecalculateBounds();
		return go;
	}

	static GameObject Part(string name, GameObject parent, Vector3 position, Vector3 scale, string material) {
		// Each call builds a new Material from the name, so parts with the same material name,
		// such as the four stars, never share an instance.
		return Part(name, parent, position, scale, new Material(material));
	}

	static GameObject Part(string name, GameObject parent, Vector3 position, Vector3 scale, Material material) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			// The parent is set before the local position and scale, so those values are taken
			// relative to the parent. Setting them first would let the parent setter convert them
			// while keeping the world placement.
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = position;
		go.transform.localScale = scale;
		go.AddComponent<MeshRenderer>().material = material;
		return go;
	}

	static Material Tinted(string name, string property, Color color) {
		Material material = new Material(name);
		// The colour goes to the named shader property only, so a wrong property name leaves the
		// material's colour unchanged.
		material.SetColor(property, color);
		return material;
	}

	static Transform Point(string name, GameObject parent, Vector3 position) {
		GameObject go = new GameObject(name);
		// Parenting comes first so the position below is local to BG; see the note in Part.
		go.transform.parent = parent.transform;
		go.transform.localPosition = position;
		return go.transform;
	}

	static AudioClip[] Clips(string name, int count) {
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++) {
			// Names start at 1, so Clips("menu_failed", 2) gives menu_failed1 and menu_failed2; a
			// count of 0 gives an empty array.
			clips[i] = new AudioClip(name + (i + 1), 0.5f);
		}
		return clips;
	}
}
