// The start: does the Unity player's part. It creates the object that holds Startup, runs frames, builds each
// scene's roots when the code loads a scene, and reads commands from standard input.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Program {
	static HashSet<string> openPanels = new HashSet<string>();

	public static int Main(string[] args) {
		Host.sceneLoaded = (scene) => {
			Console.WriteLine("scene: " + scene);
			Scenes.build(scene);
		};
		Scenes.boot();
		frames(1f);
		string line;
		while (!Host.quitRequested && (line = Console.ReadLine()) != null) {
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) {
				continue;
			}
			Console.WriteLine("> " + line.Trim());
			switch (w[0]) {
			case "wait":
				frames(float.Parse(w[1]));
				break;
			case "press":
				Host.setKey(key(w[1]), true);
				frames(0.1f);
				Host.setKey(key(w[1]), false);
				frames(0.3f);
				break;
			case "hold":
				Host.setKey(key(w[1]), true);
				break;
			case "release":
				Host.setKey(key(w[1]), false);
				break;
			case "axis":
				Host.setAxis(string.Join(" ", w, 1, w.Length - 2), float.Parse(w[w.Length - 1]));
				break;
			case "pad":
				Host.setPadKey(int.Parse(w[1]), int.Parse(w[2]), float.Parse(w[3]));
				break;
			case "click":
				GameObject go = find(w[1]);
				if (go != null) {
					Host.click(go);
					frames(0.3f);
				}
				break;
			case "touch":
				GameObject button = find(w[1]);
				if (button != null) {
					Host.pressButton(button, true);
					frames(0.1f);
					Host.pressButton(button, false);
					frames(0.3f);
				}
				break;
			case "show":
				Console.Write(Host.show());
				break;
			default:
				Console.WriteLine("commands: wait S, press KEY, hold KEY, release KEY, axis NAME V, pad P K V, click PATH, touch PATH, show");
				break;
			}
		}
		if (Host.quitRequested) {
			Console.WriteLine("quit");
		}
		return 0;
	}

	// The object at path, or null after saying that there is none.
	static GameObject find(string path) {
		GameObject go = GameObject.Find(path);
		if (go == null) {
			Console.WriteLine("no object " + path);
		}
		return go;
	}

	static KeyCode key(string name) {
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	/// <summary>
	/// Runs frames for the given seconds, printing the panels that open and close.
	/// </summary>
	static void frames(float seconds) {
		for (float t = 0; t < seconds && !Host.quitRequested; t += 1f / 30f) {
			Host.step(1f / 30f);
			panels();
		}
	}

	static void panels() {
		HashSet<string> now = new HashSet<string>();
		UIContainer ui = UIContainer.getInstance();
		if (ui != null) {
			foreach (KeyValuePair<string, GameObject> p in ui.getAllPanels()) {
				if (p.Value != null && p.Value.activeSelf) {
					now.Add(p.Key);
				}
			}
		}
		foreach (string p in now) {
			if (!openPanels.Contains(p)) {
				Console.WriteLine("panel opened: " + p);
			}
		}
		foreach (string p in openPanels) {
			if (!now.Contains(p)) {
				Console.WriteLine("panel closed: " + p);
			}
		}
		openPanels = now;
	}
}
