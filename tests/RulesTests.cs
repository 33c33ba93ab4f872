/*
 * Tests the star thresholds each galaxy and the lite build give a level, the star count a bounce
 * total earns, and the skip list kept in PlayerPrefs. RulesFor writes the path and level into the
 * shared LevelList, then creates a fresh GameRules on a new object. Thresholds flattens the four
 * limits into one string, platinum first and hit limit last.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules that the game rests on: star thresholds of each galaxy and of the lite table, the star count, the skip list.
public class RulesTests {
	static GameRules RulesFor(int path, int level) {
		LevelList levelList = GameController.GetLevelList();
		levelList.currentPath = path;
		levelList.currentLevel = level;
		// The path and level are set before the component is added, so the new GameRules is built
		// for that level.
		return new GameObject("Rules").AddComponent<GameRules>();
	}

	static string Thresholds(GameRules r) { return r.hitTargetPlatinum + " " + r.hitTargetGold + " " + r.hitTargetSilver + " " + r.hitLimit; }

	[Theory]
	[InlineData(0, 0, "11 26 41 81")]
	[InlineData(1, 0, "11 26 41 82")]
	[InlineData(2, 0, "11 26 42 84")]
	[InlineData(3, 0, "11 26 42 84")]
	[InlineData(4, 0, "11 27 43 85")]
	[InlineData(5, 0, "11 26 42 84")]
	[InlineData(6, 0, "12 29 48 96")]
	[InlineData(6, 14, "12 29 48 110")]
	public void GalaxyThresholds(int path, int level, string expected) {
		new Game();
		Assert.Equal(expected, Thresholds(RulesFor(path, level)));
	}

	[Fact]
	public void LiteThresholdTable() {
		// With "--lite", path 0's fifteen levels take their thresholds from the table below rather
		// than from the galaxy.
		new Game("--lite");
		string[] expected = {
			"11 26 41 81", "11 26 41 81", "11 26 42 84", "11 26 41 81", "11 26 41 82", "11 26 41 81", "11 26 42 84", "11 26 41 81",
			"11 26 42 84", "11 26 42 84", "11 26 41 81", "11 26 42 84", "11 26 41 82", "11 27 43 85", "11 26 41 81"
		};
		for (int level = 0; level < 15; level++) Assert.Equal(expected[level], Thresholds(RulesFor(0, level)));
	}

	[Fact]
	public void StarsByBounceCount() {
		new Game();
		GameRules rules = RulesFor(0, 0);
		// CalculateStars is private, so it is reached by reflection and reads the static
		// Ball.HitCount.
		MethodInfo calculate = typeof(GameRules).GetMethod("CalculateStars", BindingFlags.NonPublic | BindingFlags.Instance);
		// Each pair straddles a threshold of path 0 level 0 (11, 26, 41, 81): 11 earns 4 stars but
		// 12 earns 3, so reaching a threshold still earns its tier.
		int[][] cases = { new[] { 11, 4 }, new[] { 12, 3 }, new[] { 26, 3 }, new[] { 27, 2 }, new[] { 41, 2 }, new[] { 42, 1 }, new[] { 81, 1 }, new[] { 82, 0 } };
		foreach (int[] c in cases) {
			Ball.HitCount = c[0];
			Assert.Equal(c[1], (int)calculate.Invoke(rules, null));
		}
	}

	[Fact]
	public void SkipListAddFindRemoveCount() {
		// Clearing the file path makes the skip list start empty, as the next assertion requires.
		PlayerPrefs.FilePath = null;
		Assert.Equal(0, DataStorage.SkippedLevelCount());
		DataStorage.AddLevelSkip(0, 1);
		DataStorage.AddLevelSkip(0, 12);
		DataStorage.AddLevelSkip(2, 3);
		Assert.True(DataStorage.IsLevelSkipped(0, 12));
		Assert.False(DataStorage.IsLevelSkipped(0, 2));
		Assert.Equal(3, DataStorage.SkippedLevelCount());
		DataStorage.RemoveSkippedLevel(0, 12);
		Assert.False(DataStorage.IsLevelSkipped(0, 12));
		Assert.True(DataStorage.IsLevelSkipped(2, 3));
		Assert.Equal(2, DataStorage.SkippedLevelCount());
		// Entries are stored comma-joined in the order added, and the removed one leaves no gap.
		Assert.Equal("e0l1,e2l3", PlayerPrefs.GetString("skipped", ""));
	}
}
