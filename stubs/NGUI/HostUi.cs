// Host side (not Unity's): the UI part of UnityEngine.Host - NGUI clicks, the screen as text, EasyTouch stick and buttons.
using System;
using System.Globalization;
using System.Text;

namespace UnityEngine {
	public static partial class Host {
		// An NGUI touch on go: UICamera.lastHit points at it while OnClick is sent to it.
		// Nothing happens for an object that is not shown (inactive, or under an inactive parent)
		// or for a disabled UIButton, as nothing under the finger would take the touch.
		public static void click(GameObject go) {
			if (go == null) throw new ArgumentNullException("go");
			for (Transform t = go.transform; t != null; t = t.parent) {
				if (!t.gameObject.activeSelf) return;
			}
			UIButton button = go.GetComponent<UIButton>();
			if (button != null && !button.isEnabled) return;
			UICamera.lastHit = new RaycastHit { transform = go.transform };
			go.SendMessage("OnClick");
			UICamera.lastHit = new RaycastHit();
		}

		// The active tree, one object a line, two spaces a level:
		//   name "label text" [sprite:name] (slider:0.50) (toggle:on) [button:icon grey]
		// (each part only when the object has that widget). Hidden objects (hideFlags) are left out.
		public static string show() {
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in roots()) uiShowTree(sb, root.transform, 0);
			return sb.ToString();
		}

		static void uiShowTree(StringBuilder sb, Transform t, int level) {
			GameObject go = t.gameObject;
			if (!go.activeSelf || (int)go.hideFlags != 0) return;
			sb.Append(' ', level * 2).Append(go.name);
			UILabel label = go.GetComponent<UILabel>();
			if (label != null) sb.Append(" \"").Append((label.text ?? "").Replace("\n", "\\n")).Append('"');
			UISprite sprite = go.GetComponent<UISprite>();
			if (sprite != null) sb.Append(" [sprite:").Append(sprite.spriteName).Append(']');
			UISlider slider = go.GetComponent<UISlider>();
			if (slider != null) sb.Append(" (slider:").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture)).Append(')');
			UIToggle toggle = go.GetComponent<UIToggle>();
			if (toggle != null) sb.Append(toggle.value ? " (toggle:on)" : " (toggle:off)");
			EasyButton button = go.GetComponent<EasyButton>();
			if (button != null) sb.Append(" [button:").Append(button.NormalTexture != null ? button.NormalTexture.name : "").Append(button.buttonNormalColor == Color.gray ? " grey]" : "]");
			sb.Append('\n');
			for (int i = 0; i < t.childCount; i++) uiShowTree(sb, t.GetChild(i), level + 1);
		}

		// The EasyJoystick stick: a non-zero axis raises On_JoystickMove, zero (let go) On_JoystickMoveEnd.
		public static void setStick(Vector2 axis) {
			EasyJoystick.raise(axis);
		}

		// Holds (down) or releases an EasyButton: OnDown at once, OnPressed each frame while held, OnUp on release.
		public static void pressButton(GameObject button, bool down) {
			if (button == null) throw new ArgumentNullException("button");
			EasyButton b = button.GetComponent<EasyButton>();
			if (b == null) throw new ArgumentException(button.name + " has no EasyButton");
			b.press(down);
		}
	}
}
