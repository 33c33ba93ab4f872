using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, in this process, with fresh static state, and types commands into it.
public class Game {
	public readonly StringWriter Output = new StringWriter();
	public readonly Host Host;

	public Game(params string[] args) {
		foreach (Type t in typeof(ElveVan).Assembly.GetTypes().Concat(typeof(Host).Assembly.GetTypes())) {
			if (t.ContainsGenericParameters) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			}
			if (t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
		}
		PlayerPrefs.FilePath = null;
		Player.Out = Output;
		Host = new Host(args);
	}

	// Runs the commands, one a line; returns what they printed.
	public string Run(params string[] commands) {
		int start = Output.ToString().Length;
		foreach (string c in commands) Host.Run(c);
		return Output.ToString().Substring(start);
	}

	public string Screen() { return Run("screen"); }

	public static T On<T>(string objectName) where T : Component { return GameObject.Find(objectName).GetComponent<T>(); }
}
