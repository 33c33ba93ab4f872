/*
 * Plays single levels from start to end through the Game helper and checks what the game exposes:
 * the level list, the rules and goals, DataStorage values, played sounds and the printed screen.
 * Most tests open galaxy 1 with ThreeOpen, enter level 3 through the wormhole, start it with a
 * drag and then bounce the ball on named walls. Level n is stored at index n - 1. A saved 4 shows
 * in the level menu as stars 3+1, and -1 marks a level with no result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Entering, playing, finishing, failing and pausing a level of the example's generic level scene.
public class LevelTests {
	/// <summary>
	/// Marks levels 1 and 2 of galaxy 1 as done, so level 3 is open and has no saved result of its
	/// own.
	/// </summary>
	const string ThreeOpen = "e0l0=3\ne0l1=3\n";

	static GameRules Rules { get { return GameController.GetGameRules(); } }
	/// <summary>
	/// Because Ball is a property here, code in this class reaches the type Ball as global::Ball.
	/// </summary>
	static GameObject Ball { get { return GameController.getBall(); } }
	/// <summary>
	/// Reads the texture on a star wall's visual, which names the mode the star is showing.
	/// </summary>
	static Texture StarTexture(string wall) { return GameObject.Find(wall).GetComponent<Wall>().visualPref.renderer.material.mainTexture; }

	[Fact]
	public void WormholeShrinksTheMenuLoadsTheLevelAndGrowsItIn() {
		Game game = Game.WithPrefs(ThreeOpen);
		game.Enter(3, 60);
		Assert.NotNull(GameObject.Find("WormHole(Clone)"));
		Assert.Equal("Hexagon", GameController.GetLevelList().newLevelName);
		Assert.Null(GameObject.Find("BG"));
		GameObject level = GameObject.Find("Level");
		// While the wormhole runs, the level and the ball share one scale below 1 and the ball is
		// hidden; 100 frames later both are at full size and the ball shows.
		Assert.True(level.transform.localScale.x < 1);
		Assert.Equal(level.transform.localScale, Ball.transform.localScale);
		Assert.False(Ball.renderer.enabled);
		game.Run("frames 100");
		Assert.Null(GameObject.Find("WormHole(Clone)"));
		Assert.Equal(Vector3.one, level.transform.localScale);
		Assert.NotNull(Camera.main.GetComponent<GameController>());
		Assert.Null(GameObject.Find("OldMainCamera"));
		Assert.True(Ball.renderer.enabled);
		Assert.Contains("ambient", AudioSource.Played);
	}

	[Fact]
	public void FirstPressStartsDragTurnsBouncesCountAndPlayAndGoalsFollowEachOther() {
		Game game = Game.InLevel(3, ThreeOpen);
		// The label counts the bounces left: 80 at the start and 79 after the first ground bounce.
		Assert.Contains("gui label \"80\"", game.Screen());
		game.Run("drag 200 0");
		Assert.Equal(0, global::Ball.HitCount);
		Assert.NotEqual(Vector3.zero, Ball.rigidbody.velocity);
		Assert.NotEqual(0f, GameObject.Find("Level").transform.eulerAngles.y);
		int sounds = AudioSource.Played.Count;
		game.Run("bounce Ground");
		Assert.Equal(1, global::Ball.HitCount);
		Assert.Equal(sounds + 1, AudioSource.Played.Count);
		Assert.Contains("gui label \"79\"", game.Screen());
		game.Run("bounce Star0");
		Assert.Equal("star_toggle", StarTexture("Star0").name);
		Assert.Equal(1f, Ball.renderer.material.color.a);
		Assert.Equal(83, Rules.hitLimit);
		// Stars 4 and up belong to the ordered second goal and appear one at a time, only after
		// stars 0 to 3 have met the first goal.
		Assert.Null(GameObject.Find("Star4"));
		game.Play("bounce Star1|bounce Star2|bounce Star3");
		Assert.IsType<GoalHitAllWallsOrder>(Rules.CurrentGoal);
		Assert.NotNull(GameObject.Find("Star4"));
		Assert.Null(GameObject.Find("Star5"));
		game.Run("bounce Star4");
		Assert.NotNull(GameObject.Find("Star5"));
	}

	[Fact]
	public void EachStarModeInBothGoals() {
		Game game = Game.InLevel(3, ThreeOpen);
		// A second hit on Star1 turns it off again, so the first goal stays open until a third hit
		// turns it back on.
		game.Play("drag 50 0|bounce Star0|bounce Star1|bounce Star1|bounce Star2|bounce Star3");
		Assert.IsType<GoalHitAllWalls>(Rules.CurrentGoal);
		game.Run("bounce Star1");
		Assert.IsType<GoalHitAllWallsOrder>(Rules.CurrentGoal);
		Assert.True(GameObject.Find("Star0").renderer.enabled);
		game.Play("bounce Star4|bounce Star5|bounce Star6");
		Assert.Null(Rules.CurrentGoal);

		// A toggle star first in the order, hit twice: the star after it is not shown twice
		game = Game.InLevel(3, ThreeOpen);
		// Moves the third wall of the order to the front. For example, [a, b, c, d] becomes [c, a,
		// b, c, d] after the insert, then [c, a, b, d] once the old c at index 3 is removed.
		List<GameObject> order = ((GoalHitAllWallsOrder)Object.FindObjectsOfType(typeof(GoalHitAllWallsOrder))[0]).walls;
		order.Insert(0, order[2]);
		order.RemoveAt(3);
		game.Play("drag 50 0|bounce Star0|bounce Star1|bounce Star2|bounce Star3|bounce Star6|bounce Star6");
		Assert.Null(GameObject.Find("StarVisual(Clone)(Clone)"));
	}

	[Fact]
	public void HelpHandShowsOnTheFirstLevelUntilItIsTurned() {
		Game game = new Game();
		game.Enter(1, 0);
		Vector3 p0 = new Vector3(-6, 2, -10), p1 = new Vector3(0, 2, -13);
		GameObject hand = null;
		// Steps one frame at a time, at most 2200 frames, until the hand exists and has moved away
		// from its first point p0.
		for (int i = 0; i < 2200 && (hand == null || hand.transform.position == p0); i++) {
			game.Run("frames 1");
			hand = GameObject.Find("HelpHandPrefab(Clone)");
		}
		// The hand sets off along the first stretch of its path
		Assert.True(Vector3.Distance(hand.transform.position, p0) < Vector3.Distance(hand.transform.position, p1));
		game.Run("drag 300 0", "frames 700");
		Assert.Null(GameObject.Find("HelpHandPrefab(Clone)"));
		// A later wormhole shows the help again: the hand stays gone
		Assert.DoesNotContain("exception", game.Run("send MainCamera WormHoleDestroyedHandler", "frames 3"));
	}

	[Fact]
	public void NotesAreRandomUntilTheFirstStarThenTheMelodyInOrder() {
		Game game = Game.InLevel(3, ThreeOpen);
		// Split(", ") uses the string separator overload, which gives twelve note names,
		// uppercased to match how played names are compared.
		string[] random = "D1, E1, G1, A1, Ais1, H1, D2, E2, G2, A2, Ais2, H2".ToUpperInvariant().Split(", ");
		game.Play("drag 50 0|bounce Ground|bounce Ground|bounce Star0");
		// A sound counts as a note when its name has at most four characters and ends in a digit.
		List<string> notes = AudioSource.Played.Where(n => n.Length <= 4 && char.IsDigit(n[n.Length - 1])).ToList();
		Assert.Equal(3, notes.Count);
		Assert.All(notes, n => Assert.Contains(n, random));
		game.Play("bounce Ground|bounce Ground|bounce Ground|bounce Ground|bounce Ground|bounce Ground");
		// Skip(3) drops the three random notes. The six notes after the first star, joined by
		// commas, must begin one row of the song table once that row's spaces are removed.
		string played = string.Join(",", AudioSource.Played.Where(n => n.Length <= 4 && char.IsDigit(n[n.Length - 1])).Skip(3));
		// songsTable is a private instance field, so it is read by reflection from a new
		// SongLibrary.
		string[] songs = (string[])typeof(SongLibrary).GetField("songsTable", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(new SongLibrary());
		Assert.Contains(songs, s => s.Replace(" ", "").ToUpperInvariant().StartsWith(played));
	}

	[Fact]
	public void CompleteGivesStarsSavesProgressAndBestAndGoesOn() {
		string prefs = Game.TempPrefs(ThreeOpen);
		Game game = new Game("--prefs", prefs);
		game.Enter(3, 300);
		game.Run("drag 50 0");
		game.Play(Game.AllStars);
		string screen = game.Screen();
		Assert.Contains("gui label \"1-3 complete!\"", screen);
		Assert.Contains("gui label \"7 bounces\"", screen);
		Assert.Contains("gui texture  at (0, 0, 960x640)", screen);
		// Splitting on the texture name counts its occurrences: three stars give four pieces, and
		// 4 - 1 = 3.
		Assert.Equal(3, screen.Split("gui texture star_full").Length - 1);
		// Level 3 lives at index 2; the stored 4 later shows in the menu as stars 3+1, and 7
		// bounces become the best.
		Assert.Equal(4, DataStorage.GetLevelValue(0, 2));
		Assert.Equal(7, DataStorage.GetLevelBest(0, 2));
		Assert.True(GameObject.Find("MainCamera/ConfettiEmitter").GetComponent<ParticleEmitter>().emit);
		game.Run("frames 150");
		Assert.Contains("NEW RECORD!", game.Screen());
		game.Run("click StartButton", "frames 300");
		Assert.Equal(3, GameController.GetLevelList().currentLevel);
		Assert.Equal("e1Triangle", GameController.GetLevelList().newLevelName);

		// A later, worse run keeps the stars and the best; the level menu shows them, the next level open
		game = new Game("--prefs", prefs);
		game.Enter(3, 300);
		// The extra ground bounce makes this run 8 bounces, which is worse than the stored best of
		// 7.
		game.Run("drag 50 0", "bounce Ground");
		// With the gold and platinum targets at 0, no run can reach them, so this one earns 2
		// stars and leaves the stored 4 in place.
		Rules.hitTargetPlatinum = Rules.hitTargetGold = 0;
		game.Play(Game.AllStars);
		Assert.Equal(2, Rules.LevelStars);
		Assert.False(Rules.newRecord);
		Assert.Equal(4, DataStorage.GetLevelValue(0, 2));
		Assert.Equal(7, DataStorage.GetLevelBest(0, 2));
		game.Run("click LevelMenuButton", "frames 200");
		string menu = game.Screen();
		Assert.Contains("3D level 3: icon, stars 3+1", menu);
		Assert.Contains("3D level 4: icon", menu);
		Assert.Contains("3D level 5: lock", menu);
	}

	[Fact]
	public void RestartReloadsTheSameLevel() {
		Game game = Game.InLevel(3, ThreeOpen);
		game.Play("drag 50 0|" + Game.AllStars);
		game.Run("click RestartButton", "frames 300");
		// Restart loads index 2 again with the first goal and the full 80-bounce label.
		Assert.Equal(2, GameController.GetLevelList().currentLevel);
		Assert.IsType<GoalHitAllWalls>(Rules.CurrentGoal);
		Assert.Contains("gui label \"80\"", game.Screen());
	}

	[Fact]
	public void RedGiantSecondHitFailsAndSkipSavesTheLevelAsSkipped() {
		Game game = Game.InLevel(3, ThreeOpen);
		// A second hit on Star2 removes the ball, and after 150 frames the failed screen offers a
		// skip.
		game.Play("drag 50 0|bounce Star2|bounce Star2|frames 150");
		Assert.Null(Ball);
		string screen = game.Screen();
		Assert.Contains("gui label \"1-3 failed\"", screen);
		Assert.Contains("gui label \"10 skips left\"", screen);
		game.Run("click SkipButton", "frames 300");
		// Skipping stores 0 for the level, lists it as skipped, moves on to index 3, and leaves
		// one skip fewer the next time a level fails.
		Assert.Equal(0, DataStorage.GetLevelValue(0, 2));
		Assert.True(DataStorage.IsLevelSkipped(0, 2));
		Assert.Equal(3, GameController.GetLevelList().currentLevel);
		game.Play("drag 50 0|bounce Star2|bounce Star2|frames 150");
		Assert.Contains("gui label \"9 skips left\"", game.Screen());
	}

	[Fact]
	public void SkipRules() {
		// A completed level is simply passed, not counted as skipped
		Game game = Game.InLevel(3, ThreeOpen + "e0l2=2\n");
		game.Play("drag 50 0|bounce Star2|bounce Star2|frames 150|click SkipButton|frames 300");
		Assert.False(DataStorage.IsLevelSkipped(0, 2));
		Assert.Equal(2, DataStorage.GetLevelValue(0, 2));
		Assert.Equal(3, GameController.GetLevelList().currentLevel);

		// No skips left: Skip does nothing
		string skipped = string.Join(",", Enumerable.Range(0, 10).Select(l => "e1l" + l));
		// Ten listed levels use up every skip: the 10 seen in the previous test, minus 10, leaves
		// 0, so the level index stays at 2.
		game = Game.InLevel(3, ThreeOpen + "skipped=" + skipped + "\n");
		game.Play("drag 50 0|bounce Star2|bounce Star2|frames 150|click SkipButton|frames 300");
		Assert.Contains("gui label \"0 skips left\"", game.Screen());
		Assert.Equal(2, GameController.GetLevelList().currentLevel);

		// The final level cannot be skipped
		game = Game.InLevel(15, string.Concat(Enumerable.Range(0, 14).Select(l => "e0l" + l + "=1\n")));
		game.Play("drag 50 0|bounce Star2|bounce Star2|frames 150|click SkipButton|frames 300");
		Assert.Contains("gui label \"Cannot skip final level\"", game.Screen());
		Assert.Equal(-1, DataStorage.GetLevelValue(0, 14));

		// A skipped level completed later leaves the skip list
		game = Game.InLevel(3, ThreeOpen + "e0l2=0\nskipped=e0l1,e0l2\n");
		game.Play("drag 50 0|" + Game.AllStars);
		Assert.False(DataStorage.IsLevelSkipped(0, 2));
		Assert.Equal(1, DataStorage.SkippedLevelCount());
	}

	[Fact]
	public void HitLimitAndMeteorFailTheGoal() {
		Game game = Game.InLevel(3, ThreeOpen);
		game.Run("drag 50 0");
		// Lowering the limit to 2 lets two ground bounces fail the goal.
		Rules.hitLimit = 2;
		game.Play("bounce Ground|bounce Ground|frames 100");
		Assert.Contains("1-3 failed", game.Screen());

		game = Game.InLevel(3, ThreeOpen);
		// After 260 frames of play a meteor has appeared, and triggering it fails the goal.
		game.Play("drag 50 0|frames 260");
		Assert.NotNull(GameObject.Find("MeteorVisual(Clone)"));
		game.Play("trigger MeteorVisual(Clone)|frames 100");
		Assert.Contains("1-3 failed", game.Screen());
	}

	[Fact]
	public void PauseStopsTimeMutesResumesAndOpensTheLevelMenu() {
		Game game = Game.InLevel(3, ThreeOpen);
		// The app coming back from the background does not pause
		game.Run("send MainCamera OnApplicationPause false");
		// A resume from the background leaves time running at scale 1.
		Assert.Equal(1, Time.timeScale);
		game.Run("drag 50 0", "click PauseButton");
		string screen = game.Screen();
		Assert.Contains("gui label \"1-3\"", screen);
		Assert.DoesNotContain("PauseButton", screen);
		Assert.DoesNotContain("gui label \"80\"", screen);
		Assert.Equal(0, Time.timeScale);
		game.Run("frames 100");
		// While time is stopped the start trail stays, even after 100 frames; 60 frames after
		// resuming it is gone.
		Assert.True(GameObject.Find("BallStartTrail").active);
		game.Run("click MuteButton");
		Assert.Equal(0, AudioListener.volume);
		Assert.Contains("UnMuteButton", game.Screen());
		game.Run("click StartButton", "frames 60");
		Assert.Equal(1, Time.timeScale);
		Assert.Null(GameObject.Find("BallStartTrail"));
		game.Run("key Menu");
		Assert.Equal(0, Time.timeScale);
		// After a second Menu key, the app going to the background leaves time stopped.
		game.Run("key Menu", "send MainCamera OnApplicationPause true");
		Assert.Equal(0, Time.timeScale);
		game.Run("click LevelMenuButton", "frames 100");
		Assert.True(Game.Menu<LevelSelectionMenu3D>().enabled);
		// Leaving the pause through the level menu sets time running again.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void PauseAskedForWhileLoadingOpensOnceTheWormholeIsGone() {
		Game game = Game.WithPrefs(ThreeOpen);
		game.Enter(3, 60);
		Assert.NotNull(GameObject.Find("WormHole(Clone)"));
		// A Menu key during the wormhole does not stop time at once; the pause opens after the
		// wormhole is gone, 100 frames later.
		game.Run("key Menu");
		Assert.Equal(1, Time.timeScale);
		game.Run("frames 100");
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("RestartButton", game.Screen());
	}
}
