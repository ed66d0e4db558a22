// Stand-in for Unity 4's Application, RuntimePlatform, Screen, SleepTimeout and Debug (UnityEngine).
using System;
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform {
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public static class Application {
		// The scene change happens at the end of the frame (see Host.sceneLoaded).
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static void Quit() { Host.quitRequested = true; }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which opens the URL in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { }
		public static bool isPlaying { get { return !Host.editMode; } }
		public static string dataPath { get { return Host.dataPath; } }
		public static string persistentDataPath { get { return Host.persistentDataPath; } }
		public static string temporaryCachePath {
			get { var p = Path.Combine(Host.persistentDataPath, "Cache"); Directory.CreateDirectory(p); return p; }
		}
		public static RuntimePlatform platform { get { return Host.platform; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
	}

	public static class Screen {
		/// <summary>
		/// This stub always reports 960 by 640, unlike Unity, which reports the real screen or
		/// window size.
		/// </summary>
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// Writes to Host.log (nothing when it is null).
	public static class Debug {
		public static void Log(object message) { Host.log?.Invoke(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Host.log?.Invoke("Error: " + (message == null ? "Null" : message.ToString())); }
	}
}
