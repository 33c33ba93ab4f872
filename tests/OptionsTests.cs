/*
 * Runs the game with its command-line options and checks what each one changes. With --lite,
 * galaxy 1 has its own levels and five skips. An Android gamepad device is driven by arrow keys
 * and joystick buttons through the quit dialog, the menus, a level and its pause. With --debug, a
 * frame-rate label shows, and the pause adds a version label and a skip button.
 */
using UnityEngine;
using Xunit;

// The lite edition, the Xperia PLAY gamepad and the debug build.
public class OptionsTests {
	[Fact]
	public void LiteEditionOpensItsOwnLevelsWithFiveSkips() {
		Game game = Game.WithPrefs("", "--lite");
		game.Run("frames 30", "tap EpisodesButton", "frames 100", "tap 1. HelloWorld", "frames 100");
		// Every lite level is open without saved data, and level 3 loads a different scene.
		Assert.DoesNotContain("lock", game.Screen());
		game.Run("tap 3", "frames 300");
		Assert.Equal("OneUp", GameController.GetLevelList().newLevelName);
		game.Play("drag 50 0|bounce Star2|bounce Star2|frames 150");
		Assert.Contains("gui label \"5 skips left\"", game.Screen());
	}

	[Fact]
	public void XperiaGamepadDrivesTheSlidingMenusThePauseAndTheQuitDialog() {
		Game game = Game.WithPrefs("eula=1\ne0l0=3\ne0l1=3\n", "--platform", "Android", "--device", "SonyEricssonR800i");
		// Button 3 opens the quit dialog; right and then button 0 choose to quit.
		game.Run("frames 30", "key joystick button 3", "frames 3");
		Assert.True(LevelList.confirmDialogVisible);
		game.Run("key RightArrow", "key joystick button 0", "frames 3");
		Assert.True(Player.QuitRequested);

		game = Game.WithPrefs("eula=1\ne0l0=3\ne0l1=3\n", "--platform", "Android", "--device", "SonyEricssonR800i");
		game.Run("frames 30", "key joystick button 0", "frames 150", "key RightArrow", "frames 40", "key LeftArrow", "frames 40");
		int clicks = Game.Clicks();
		game.Run("key joystick button 0", "frames 150");
		Assert.Equal(clicks + 1, Game.Clicks());
		Assert.True(Game.Menu<LevelSelectionMenu3D>().enabled);
		Assert.Equal(0, GameController.GetLevelList().currentPath);
		// The level reached by these moves is locked, so confirming it stays in the level menu.
		game.Run("key RightArrow", "key RightArrow", "key DownArrow", "key joystick button 0", "frames 300");
		Assert.Null(GameObject.Find("Level"));
		Assert.True(Game.Menu<LevelSelectionMenu3D>().enabled);
		// Up moves to level 3, which loads after one more click.
		game.Run("key UpArrow", "key joystick button 0", "frames 300");
		Assert.Equal(clicks + 2, Game.Clicks());
		Assert.Equal(2, GameController.GetLevelList().currentLevel);
		game.Run("key Return");
		Assert.Equal(0, Time.timeScale);
		// Left and then button 0 on the pause screen return to play in level index 2, with time
		// running and 80 bounces shown.
		game.Run("key LeftArrow", "key joystick button 0", "frames 300");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(2, GameController.GetLevelList().currentLevel);
		Assert.Contains("gui label \"80\"", game.Screen());
	}

	[Fact]
	public void DebugBuildDrawsFpsAndVersionAndSkipsFromThePause() {
		Game game = Game.InLevel(3, "e0l0=3\ne0l1=3\n", "--debug");
		string screen = game.Screen();
		Assert.Contains("gui label \"50.00\"", screen);
		Assert.DoesNotContain("1.0.0", screen);
		game.Run("drag 50 0", "click PauseButton");
		Assert.Contains("gui label \"1.0.0\"", game.Screen());
		// The debug skip on the pause screen moves on to index 3 and sets time running again.
		game.Run("click skip", "frames 300");
		Assert.Equal(3, GameController.GetLevelList().currentLevel);
		Assert.Equal(1, Time.timeScale);
	}
}
