/*
 * Starts the game in the splash scene with platform, device, lite and prefs options, then moves
 * through the menus with taps, clicks, keys and drags. The checks read which menu component on the
 * main camera is enabled, where the camera stands against named marker objects, the printed
 * screen, the time scale and the stored data. Several tests build a second or third game in turn,
 * each with reset static state, to compare a first start with later ones.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The menus of the SplashScreen scene: main, quit, episodes, levels, settings, credits, EULA, gamepad, orientation.
public class MenuTests {
	/// <summary>
	/// Positions within 0.05 units count as the same spot, so a camera move that stops just short
	/// of its marker still passes.
	/// </summary>
	static bool Near(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.05f; }
	static Vector3 Spot(string name) { return GameObject.Find(name).transform.position; }

	[Fact]
	public void MainMenuButtonMovesTheCameraAndOpensItsMenu() {
		Game game = new Game();
		game.Run("frames 30");
		// The background light brightens up to the intensity that the menu mover is given
		Light light = GameObject.Find("BGLight").light;
		// ligntIntensity is the brightness the menu mover brings the light to; setting the light
		// to 0 first makes the rise to 2 observable.
		GameObject.Find("BG").GetComponent<MenuMover>().ligntIntensity = 2f;
		light.intensity = 0f;
		game.Run("tap SettingsButton", "frames 150");
		Assert.True(Game.Menu<AudioMenu>().enabled);
		Assert.False(Game.Menu<Main3D>().enabled);
		Assert.True(Near(Spot("CamSettingsPos"), Camera.main.transform.position));
		Assert.Equal(2f, light.intensity);
	}

	[Fact]
	public void AndroidExitButtonAsksToQuitAndLiteBuyButtonOpensTheStore() {
		Game game = new Game("--platform", "Android");
		// On Android, Agree dismisses the license screen before the menu buttons are used.
		game.Run("frames 30", "click Agree", "frames 10", "tap ExitButton", "frames 5");
		Assert.Contains("Do you really want to quit?", game.Screen());

		game = new Game("--platform", "Android", "--lite");
		string printed = game.Run("frames 30", "click Agree", "frames 10", "click BuyFullButton");
		// The lite edition shows no exit button, and its buy button prints the store URL it opens.
		Assert.Null(GameObject.Find("ExitButton"));
		Assert.Contains("open url: https://market.android.com/details?id=YOUR_APP_ID", printed);
	}

	[Fact]
	public void QuitDialogPausesNoResumesYesQuits() {
		Game game = new Game();
		game.Run("frames 30", "key Escape", "frames 2");
		Assert.Contains("gui label \"Do you really want to quit?\"", game.Screen());
		// The quit dialog stops time and blocks scene input; No restores both without asking to
		// quit.
		Assert.Equal(0, Time.timeScale);
		Assert.False(LCSceneBase.ReceiveInput);
		game.Run("click No", "frames 2");
		Assert.DoesNotContain("Do you really want to quit?", game.Screen());
		Assert.Equal(1, Time.timeScale);
		Assert.True(LCSceneBase.ReceiveInput);
		Assert.False(Player.QuitRequested);
		game.Run("key Escape", "frames 2", "click Yes");
		Assert.True(Player.QuitRequested);
	}

	[Fact]
	public void TurningTheDeviceTurnsTheScreen() {
		Game game = new Game();
		game.Run("orient LandscapeRight");
		Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
		game.Run("orient Portrait");
		// Portrait is ignored, so only the landscape turns change the screen.
		Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
		game.Run("orient LandscapeLeft");
		Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
	}

	[Fact]
	public void EpisodesSwipeTwoAPageWithBlipsAndGoBackToMain() {
		Game game = new Game();
		game.Run("frames 30", "tap EpisodesButton", "frames 100");
		Assert.Contains("3D galaxy \"1. HelloWorld\"\n3D galaxy \"2. Focus\"", game.Screen());
		GameObject[] blips = GameObject.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(g => g.name == "BlipIcon").ToArray();
		Assert.Equal(4, blips.Length);
		// The four blips sit centred under the menu: their mean x matches menuPos to three decimal
		// places.
		Assert.Equal(Game.Menu<EpisodeSelectionMenu3D>().menuPos.position.x, blips.Average(b => b.transform.position.x), 3);
		Mesh page = GameObject.Find("3DMenuPage").GetComponent<MeshFilter>().sharedMesh;
		game.Run("drag -300 0", "frames 60");
		string screen = game.Screen();
		Assert.Contains("3D galaxy \"3. Kinetics\"\n3D galaxy \"4. Dimensions\"", screen);
		Assert.DoesNotContain("HelloWorld", screen);
		blips = GameObject.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(g => g.name == "BlipIcon").ToArray();
		// After one swipe exactly one blip has full red, marking the page in view.
		Assert.Equal(1, blips.Count(b => b.renderer.material.GetColor("_Color").r == 1));
		game.Run("tap BackButton(Clone)", "frames 150");
		Assert.True(Game.Menu<Main3D>().enabled);
		Assert.False(Game.Menu<EpisodeSelectionMenu3D>().enabled);
		// page == null uses Unity's equality for destroyed objects, which Assert.Null would miss;
		// leaving the episodes destroys the page mesh.
		Assert.True(page == null);
		// The camera returns to the main menu spot at z -60.
		Assert.True(Near(new Vector3(0, 0, -60), Camera.main.transform.position));
		game.Run("tap EpisodesButton", "frames 100", "tap 3. Kinetics", "frames 100");
		Assert.True(Game.Menu<LevelSelectionMenu3D>().enabled);
		// Galaxy 3 is path 2, since paths count from 0.
		Assert.Equal(2, GameController.GetLevelList().currentPath);
	}

	[Fact]
	public void LiteEditionRefusesTheFullGalaxies() {
		Game game = new Game("--lite");
		game.Run("frames 30", "tap EpisodesButton", "frames 100", "tap 2. Focus", "frames 5");
		// In the lite edition a full galaxy only shows this notice, which is gone after 200
		// frames, and path 0 stays selected.
		Assert.Contains("Galaxy available in full version!", game.Screen());
		Assert.False(Game.Menu<LevelSelectionMenu3D>().enabled);
		Assert.Equal(0, GameController.GetLevelList().currentPath);
		game.Run("frames 200");
		Assert.DoesNotContain("Galaxy available in full version!", game.Screen());
	}

	[Fact]
	public void SavedProgressOpensLevelsAndShowsStars() {
		// Level 1 holds 4, shown as stars 3+1; level 2 holds 0 and is listed as skipped; together
		// they open level 3 and leave the rest locked.
		Game game = Game.WithPrefs("e0l0=4\ne0l1=0\nskipped=e0l1\n");
		game.Run("frames 30", "tap EpisodesButton", "frames 100", "tap 1. HelloWorld", "frames 100");
		string screen = game.Screen();
		Assert.Contains("3D level 1: icon, stars 3+1", screen);
		Assert.Contains("3D level 2: skipped, stars 0", screen);
		Assert.Contains("3D level 3: icon, stars 0", screen);
		for (int i = 4; i <= 15; i++) Assert.Contains("3D level " + i + ": lock, stars 0", screen);
		// A page hidden and shown again keeps its locks
		GameObject page = ((LevelItem3D[])Object.FindObjectsOfType(typeof(LevelItem3D))).First(l => l.LevelText == "5").transform.parent.gameObject;
		page.SetActiveRecursively(false);
		page.SetActiveRecursively(true);
		Assert.Contains("3D level 5: lock", game.Screen());
		// Tapping locked level 4 leaves the level menu where it is.
		game.Run("tap 4", "frames 100");
		Assert.True(Game.Menu<LevelSelectionMenu3D>().enabled);
		game.Run("tap 3", "frames 300");
		Assert.NotNull(GameObject.Find("Level"));
		Assert.Equal(2, GameController.GetLevelList().currentLevel);
	}

	[Fact]
	public void WithoutSavedDataOnlyTheFirstLevelIsOpenAndItStartsWithTheIntroText() {
		Game game = new Game();
		game.Run("frames 30", "tap EpisodesButton", "frames 100", "tap 1. HelloWorld", "frames 100");
		string screen = game.Screen();
		Assert.Contains("3D level 1: icon", screen);
		Assert.Contains("3D level 2: lock", screen);
		game.Run("tap 1", "frames 100");
		// Level 1 without data first plays the intro cut scene, lowers the menu song below half
		// volume, and loads the level only after 1800 frames.
		Assert.True(Game.Menu<CutSceneFinale>().enabled);
		Assert.Contains("IntroText", AudioSource.Played);
		Assert.True(GameObject.Find("MenuSong").audio.volume < 0.5f);
		Assert.Null(GameObject.Find("Level"));
		game.Run("frames 1800");
		Assert.NotNull(GameObject.Find("Level"));
	}

	[Fact]
	public void SettingsMuteAndClearDataAfterConfirmation() {
		Game game = Game.WithPrefs("e0l0=3\n");
		game.Run("frames 30", "tap SettingsButton", "frames 150", "click MuteButton");
		Assert.False(LCSceneBase.SoundsEnabled);
		Assert.Equal(0, AudioListener.volume);
		// Clearing needs confirmation: No keeps the value 3, and Yes turns it into -1, the value
		// of a level with no result.
		game.Run("click Clear saved data");
		Assert.Contains("Do you really want to clear all data?", game.Screen());
		game.Run("click No");
		Assert.Equal(3, DataStorage.GetLevelValue(0, 0));
		game.Run("click Clear saved data", "click Yes");
		Assert.Equal(-1, DataStorage.GetLevelValue(0, 0));
		game.Run("click StartButton", "frames 150");
		Assert.True(Game.Menu<Main3D>().enabled);
	}

	[Fact]
	public void CreditsRollDragAndReturn() {
		Game game = new Game();
		game.Run("frames 30", "tap CreditsButton", "frames 50");
		Vector3 start = Spot("Credits");
		// The start button appears only once the roll has run for a while.
		Assert.DoesNotContain("StartButton", game.Screen());
		game.Run("frames 60");
		Assert.True(Spot("Credits").z > start.z);
		Assert.Contains("StartButton", game.Screen());
		float before = Spot("Credits").z;
		game.Run("drag 0 400");
		// An upward drag pushes the roll more than 2 units further.
		Assert.True(Spot("Credits").z - before > 2f);
		// Left alone, the roll ends and the main menu returns.
		game.Run("frames 1500");
		Assert.True(Game.Menu<Main3D>().enabled);
	}

	[Fact]
	public void EulaOnFirstAndroidStartAgreeStoresItDisagreeQuits() {
		string prefs = Game.TempPrefs("");
		Game game = new Game("--platform", "Android", "--prefs", prefs);
		game.Run("frames 100");
		// Fresh Android prefs show the license screen, and a tap under it does not leave the main
		// menu.
		Assert.True(EulaGUI.showEula);
		Assert.Contains("End User License Agreement", game.Screen());
		game.Run("tap EpisodesButton", "frames 50");
		Assert.True(Game.Menu<Main3D>().enabled);
		game.Run("click Agree", "frames 10");
		Assert.False(EulaGUI.showEula);
		Assert.Equal(1, DataStorage.GetInt("eula"));

		// The same prefs after Agree show no license; a stored 2 shows it again; Disagree asks to
		// quit; off Android it never shows.
		game = new Game("--platform", "Android", "--prefs", prefs);
		Assert.False(EulaGUI.showEula);
		game = new Game("--platform", "Android", "--prefs", Game.TempPrefs("eula=2\n"));
		Assert.True(EulaGUI.showEula);
		game = new Game("--platform", "Android");
		game.Run("click Disagree");
		Assert.True(Player.QuitRequested);
		game = new Game();
		Assert.False(EulaGUI.showEula);
	}

	[Fact]
	public void XperiaGamepadDrivesTheMainMenu() {
		Game game = new Game("--platform", "Android", "--device", "Sony Ericsson R800i");
		// This device string turns on the slide-out gamepad handling before any frame runs.
		Assert.True(LevelList.isSlideOpen());
		game.Run("frames 30", "click Agree", "key RightArrow", "key RightArrow");
		// Two right presses move the highlight to the credits button, which grows to 1.25.
		Assert.Equal(Vector3.one * 1.25f, GameObject.Find("CreditsButtonMesh").transform.localScale);
		game.Run("key joystick button 0", "frames 150");
		Assert.True(Game.Menu<Credits3D>().enabled);
		int clicks = Game.Clicks();
		game.Run("key Escape", "frames 150");
		// Escape backs out with exactly one menu click sound.
		Assert.Equal(clicks + 1, Game.Clicks());
		Assert.True(Game.Menu<Main3D>().enabled);
	}
}
