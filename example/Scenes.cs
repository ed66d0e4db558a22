// The start's scene roots: Unity loads a scene and its authored objects; these are the ones that the code looks up
// (survey/jobs.md §1), built by hand because scenes are not written.
using UnityEngine;

public static class Scenes {
	/// <summary>
	/// Builds the root objects of the named scene: its UIContainer with initPanels, the camera under its parent
	/// and the named objects that the scripts find.
	/// </summary>
	public static void build(string scene) {
		switch (scene) {
		case "LoginScene":
			container("EnterPanel");
			new GameObject("Model");
			new GameObject("Model1");
			new GameObject("Model2");
			new GameObject("Model3");
			break;
		case "SelectCopyScene":
			container("CopyPanel");
			break;
		case "MainScene":
		case "ArenaScene":
			// Loading a player (equipment, the arena's player 2) calls HpPanel.instance, so both hold HpPanel from the start;
			// the touch pad opens with it.
			container("HpPanel", "MobileModePanel", "LoadingPanel");
			mainCamera(scene == "MainScene");
			new GameObject("Drop");
			new GameObject("Model3");
			break;
		}
	}

	/// <summary>
	/// The boot scene: one object that holds Startup.
	/// </summary>
	public static GameObject boot() {
		GameObject go = new GameObject("Startup");
		go.AddComponent<Startup>();
		return go;
	}

	static void container(params string[] initPanels) {
		GameObject root = new GameObject("UI Root");
		GameObject camera = new GameObject("Camera");
		camera.transform.parent = root.transform;
		camera.AddComponent<Camera>();
		GameObject panels = new GameObject("Container");
		panels.transform.parent = root.transform;
		UIContainer ui = root.AddComponent<UIContainer>();
		ui.container = panels;
		ui.initPanels = initPanels;
	}

	/// <summary>
	/// Camera.main sits under "CameraObject", which holds the watcher and the low-hp overlay "Sy/sy".
	/// </summary>
	static void mainCamera(bool watch) {
		GameObject parent = new GameObject("CameraObject");
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.parent = parent.transform;
		camera.AddComponent<Camera>();
		GameObject sy = new GameObject("Sy");
		sy.transform.parent = parent.transform;
		GameObject sprite = new GameObject("sy");
		sprite.transform.parent = sy.transform;
		sprite.AddComponent<SpriteRenderer>();
		if (watch) {
			parent.AddComponent<WatchPlayerBehaviour>();
		}
	}
}
