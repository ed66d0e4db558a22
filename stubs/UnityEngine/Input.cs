// Stand-in for Unity 4's Input and KeyCode (UnityEngine): keys, axes, joystick names and mouse, all set by the Host.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		internal static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>(); // held now, as set by the host
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

		// Start of a frame: the edges since the last frame.
		internal static void beginFrame() {
			var now = new HashSet<KeyCode>(hostKeys);
			down = new HashSet<KeyCode>(now); down.ExceptWith(held);
			up = new HashSet<KeyCode>(held); up.ExceptWith(now);
			held = now;
		}
		internal static void reset() {
			hostKeys.Clear(); axes.Clear();
			held.Clear(); down.Clear(); up.Clear();
			mousePosition = Vector3.zero;
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0; }
		public static string[] GetJoystickNames() { return (string[])(Host.joystickNames ?? new string[0]).Clone(); }

		// Mouse buttons are the keys Mouse0, Mouse1, Mouse2.
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get; internal set; }
	}

	public enum KeyCode {
		None = 0, Return = 13, Escape = 27,
		A = 97, B, Q = 113, S = 115, W = 119, X, Y,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Home = 278,
		Mouse0 = 323, Mouse1, Mouse2,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton13 = 343, JoystickButton14,
	}
}
