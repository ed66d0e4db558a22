using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine with its own save folder, and builds scenes as the start does.
/// </summary>
public abstract class GameTest : IDisposable {
	protected string saveDir;

	protected GameTest() {
		saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saveDir);
		restart();
	}

	/// <summary>
	/// An empty engine, as after the program's restart; the save folder stays.
	/// </summary>
	protected void restart() {
		Host.reset();
		Host.persistentDataPath = saveDir;
		Host.sceneLoaded = Scenes.build;
		// A restart starts the game's plain static values (numbers, flags, names) as the program first had them.
		if (firstValues == null) {
			firstValues = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(Game).Assembly.GetTypes()) {
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (!f.IsLiteral && !f.IsInitOnly && !type.ContainsGenericParameters && (f.FieldType.IsValueType || f.FieldType == typeof(string))) {
						firstValues[f] = f.GetValue(null);
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> p in firstValues) {
			p.Key.SetValue(null, p.Value);
		}
	}

	static Dictionary<FieldInfo, object> firstValues;

	public void Dispose() {
		Host.reset();
		Directory.Delete(saveDir, true);
	}

	/// <summary>
	/// Presses a key for one frame, then lets it go, with frames after it to pass the input debounce.
	/// </summary>
	protected static void press(KeyCode key) {
		Host.setKey(key, true);
		Host.run(0.1f);
		Host.setKey(key, false);
		Host.run(0.3f);
	}
}
