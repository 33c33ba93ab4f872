using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, in this process, with fresh static state, and types commands into it.
public class Game {
	/// <summary>
	/// Holds everything printed since this game started, so Run returns only the slice its own
	/// commands added.
	/// </summary>
	public readonly StringWriter Output = new StringWriter();
	public readonly Host Host;

	// The static fields of the game and the example as they were before any run: restored for each new game.
	static readonly (FieldInfo field, object value)[] initial = typeof(GameController).Assembly.GetTypes().Concat(typeof(Host).Assembly.GetTypes())
		.Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => {
			// Runs each static constructor first, so the captured values are the ones it sets and
			// not the field defaults.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
		})
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => (f, Copy(f.GetValue(null))))
		.ToArray();

	/// <summary>
	/// Arrays and generic lists are copied one level deep, so a game that changes them leaves the
	/// snapshot intact. Other values, null among them, are shared as they are.
	/// </summary>
	static object Copy(object value) {
		if (value is Array) return ((Array)value).Clone();
		// Builds the list through its constructor that takes a collection, so it holds the same
		// items.
		if (value is IList && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), value);
		return value;
	}

	public Game(params string[] args) {
		// Copies again for each game, so a list one game fills does not carry over into the next.
		foreach ((FieldInfo field, object value) in initial) field.SetValue(null, Copy(value));
		PlayerPrefs.FilePath = null;
		Player.Out = Output;
		Host = new Host(args);
	}

	// Runs the commands, one a line; returns what they printed.
	public string Run(params string[] commands) {
		// Output keeps growing across calls; start marks where these commands begin.
		int start = Output.ToString().Length;
		foreach (string c in commands) Host.Run(c);
		return Output.ToString().Substring(start);
	}

	public string Screen() { return Run("screen"); }

	// A prefs file holding these key=value lines, and a game started with it.
	public static string TempPrefs(string lines) {
		// Each call creates a new file, so games share saved data only when they are given the
		// same path.
		string path = Path.GetTempFileName();
		File.WriteAllText(path, lines);
		return path;
	}
	public static Game WithPrefs(string lines, params string[] args) {
		return new Game(args.Concat(new[] { "--prefs", TempPrefs(lines) }).ToArray());
	}

	public static T Menu<T>() where T : Component { return Camera.main.GetComponent<T>(); }

	// How many menu clicks have played so far.
	public static int Clicks() { return AudioSource.Played.Count(s => s.StartsWith("menu_click")); }

	// From the main menu to level n of galaxy 1 (open by the saved data), through the wormhole; the wormhole gone.
	public static Game InLevel(int level, string prefs, params string[] args) {
		Game game = WithPrefs(prefs, args);
		game.Enter(level, 300);
		return game;
	}

	// Taps level n in the level menu of galaxy 1 and runs these frames.
	public string Enter(int level, int frames) {
		return Run("frames 30", "tap EpisodesButton", "frames 100", "tap 1. HelloWorld", "frames 100", "tap " + level, "frames " + frames);
	}

	// Lights every star of the example's level: the first goal, then the second in order.
	public const string AllStars = "bounce Star0|bounce Star1|bounce Star2|bounce Star3|bounce Star4|bounce Star5|bounce Star6|frames 200";
	public string Play(string commands) { return Run(commands.Split('|')); }
}
