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
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		Mouse0 = 323, Mouse1, Mouse2,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
		JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
		JoystickButton18, JoystickButton19,
		Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5,
		Joystick2Button0 = 370, Joystick2Button1, Joystick2Button2, Joystick2Button3, Joystick2Button4, Joystick2Button5,
		Joystick3Button0 = 390, Joystick3Button1, Joystick3Button2, Joystick3Button3, Joystick3Button4, Joystick3Button5,
		Joystick4Button0 = 410, Joystick4Button1, Joystick4Button2, Joystick4Button3, Joystick4Button4, Joystick4Button5,
	}
}
