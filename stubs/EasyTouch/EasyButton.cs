// Stand-in for EasyTouch's EasyButton: sends OnDown / OnPressed (each frame while held) / OnUp to its own object.
using UnityEngine;

public class EasyButton : MonoBehaviour {
	public Color buttonNormalColor = Color.white;
	public Texture2D NormalTexture;

	bool mHeld;

	// Host.pressButton: a press sends OnDown, a release OnUp; repeating the same state does nothing.
	internal void press(bool down) {
		if (down == mHeld) return;
		mHeld = down;
		gameObject.SendMessage(down ? "OnDown" : "OnUp");
	}

	void Update() {
		if (mHeld) gameObject.SendMessage("OnPressed");
	}
}
