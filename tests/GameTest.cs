using System;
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
		Game.last_key_ticket = 0;
		// A restart starts with no track playing; the Music object it belonged to is gone.
		typeof(MusicManager).GetField("MusicName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);
	}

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
