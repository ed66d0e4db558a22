// Stand-in for Unity 4's immediate GUI and GUIText (UnityEngine): GUI, GUILayout and GUIText draw nothing;
// GUIText holds its values.
using System;

namespace UnityEngine {
	public static class GUI {
		public static void Label(Rect position, string text) { }
	}

	public static class GUILayout {
		public static void Label(string text) { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static bool Button(string text) { return false; }  // nobody clicks it
	}

	public class GUIText : Behaviour {
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public Vector2 pixelOffset { get; set; }
		public string text { get; set; } = "";
	}
}
