// Not Unity: the host side of the engine stand-in (UnityEngine.Host), used by tests and the example to run frames,
// set input, and watch scene loads and logs. Core part; stubs/NGUI/HostUi.cs adds click/show/setStick/pressButton.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static partial class Host {
		public static string[] joystickNames = new string[0];   // Input.GetJoystickNames
		public static Action<string> sceneLoaded;                // end of the frame that called Application.LoadLevel(name)
		public static string loadedLevel = "";                   // last scene name loaded
		public static bool quitRequested;                        // set by Application.Quit
		public static Action<string> log;                        // Debug.Log/LogError sink; null = silent
		public static bool editMode;                             // the editor out of play mode: Application.isPlaying is false
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer; // Application.platform
		// What the last frame drew: Graphics.DrawMesh calls, and GL shapes (Begin..End).
		public static readonly List<(Vector3 position, Material material, int layer)> meshesDrawn = new List<(Vector3, Material, int)>();
		public static readonly List<(int mode, Color color, Vector3[] vertices)> glShapes = new List<(int, Color, Vector3[])>();

		static readonly Dictionary<(int, int), float> padKeys = new Dictionary<(int, int), float>();
		static string _dataPath, _persistentDataPath;

		// Destroys every scene object (DontDestroyOnLoad ones too, without callbacks; loaded assets stay) and clears time, input and schedules.
		public static void reset() {
			Engine.reset();
			Time.reset();
			Input.reset();
			padKeys.Clear();
			loadedLevel = "";
			quitRequested = false;
			editMode = false;
			platform = RuntimePlatform.LinuxPlayer;
		}

		// One frame: input edges, Start (scripts not started yet), Update, due coroutines and invokes, LateUpdate,
		// OnRenderObject, OnGUI, then pending Destroy calls and a pending LoadLevel (teardown + sceneLoaded).
		// Time.time is this frame's time: it advances by dt * timeScale when the frame starts.
		public static void step(float dt = 1f / 30f) { Engine.step(dt); }

		// Frames of dt until `seconds` of unscaled time have passed.
		public static void run(float seconds, float dt = 1f / 30f) {
			int n = (int)Math.Ceiling(seconds / dt - 1e-4);
			for (int i = 0; i < n; i++) step(dt);
		}

		// Held state; GetKeyDown/GetKeyUp are the edges seen in the next frame.
		public static void setKey(KeyCode key, bool down) {
			if (down) Input.hostKeys.Add(key); else Input.hostKeys.Remove(key);
		}
		public static void press(KeyCode key) {
			setKey(key, true); step();
			setKey(key, false); step();
		}
		public static void setAxis(string axis, float v) { Input.axes[axis] = v; }
		// The mouse (or touch) position in screen pixels; its buttons are the keys Mouse0..Mouse2.
		public static void setMouse(Vector3 position) { Input.mousePosition = position; }

		// The TV-box pad (read by Vallevex.SdkUtil.getkeyData).
		public static void setPadKey(int pad, int key, float v) { padKeys[(pad, key)] = v; }
		public static float getPadKey(int pad, int key) { return padKeys.TryGetValue((pad, key), out var v) ? v : 0; }

		// Application.dataPath: the Assets folder beside Game.csproj, found upwards from the program's folder.
		public static string dataPath {
			get {
				if (_dataPath == null) {
					var d = new DirectoryInfo(AppContext.BaseDirectory);
					while (d != null && !File.Exists(Path.Combine(d.FullName, "Game.csproj"))) d = d.Parent;
					_dataPath = Path.Combine(d != null ? d.FullName : Directory.GetCurrentDirectory(), "Assets");
				}
				return _dataPath;
			}
			set { _dataPath = value; }
		}
		// Application.persistentDataPath: a writable folder outside the checkout (created on use).
		public static string persistentDataPath {
			get {
				if (_persistentDataPath == null) _persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent");
				Directory.CreateDirectory(_persistentDataPath);
				return _persistentDataPath;
			}
			set { _persistentDataPath = value; }
		}

		// The scene's root objects (not assets), in creation order.
		public static List<GameObject> roots() { return Engine.roots(); }
	}
}
