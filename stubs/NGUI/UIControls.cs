// Stand-in for NGUI's controls (UIButton, UIToggle, UISlider, UIInput) and EventDelegate: they hold their values;
// toggles of one group are exclusive.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour {
	bool mEnabled = true;
	string mNormalSprite;

	// A disabled button takes no clicks (Host.click skips it, as NGUI's disabled collider would).
	public bool isEnabled { get { return mEnabled; } set { mEnabled = value; } }

	// The sprite shown while the button is idle: NGUI puts it on the button's own UISprite.
	public string normalSprite {
		get { return mNormalSprite; }
		set {
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = value;
		}
	}
}

// The enabled toggles are listed, as in NGUI: one turned on turns off the others of its group (0 = no group).
public class UIToggle : MonoBehaviour {
	static List<UIToggle> list = new List<UIToggle>();
	public int group;
	bool mValue;

	public bool value {
		get { return mValue; }
		set {
			mValue = value;
			if (!value || group == 0) return;
			list.RemoveAll(t => t == null);
			foreach (UIToggle t in list) if (t != this && t.group == group) t.mValue = false;
		}
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	// A touch flips the toggle; in a group it turns it on, as NGUI's radio toggles do.
	void OnClick() { value = group == 0 ? !value : true; }
}

public class UISlider : MonoBehaviour {
	float mValue;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }

	// NGUI redraws the thumb and foreground here; nothing is drawn in the stand-in.
	public void ForceUpdate() { }
}

public class UIInput : MonoBehaviour {
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mValue = "";

	// Setting a different value runs the onChange delegates, as NGUI does.
	public string value {
		get { return mValue; }
		set {
			if (value == null) value = "";
			if (value == mValue) return;
			mValue = value;
			for (int i = 0; i < onChange.Count; i++) onChange[i].Execute();
		}
	}
}

public class EventDelegate {
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	public bool Execute() {
		if (mCallback == null) return false;
		mCallback();
		return true;
	}
}
