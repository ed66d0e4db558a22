// Stand-in for NGUI's layout pieces: UIPanel (depth), UIAnchor, UICamera (last touch hit), UIGrid, UIScrollView.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	public int depth;
}

public class UIAnchor : MonoBehaviour {
	public GameObject container;
}

public class UICamera : MonoBehaviour {
	// What the last touch hit; Host.click sets it for the time of the click.
	public static RaycastHit lastHit;
}

// Lays its active children out in one column, child i at (0, -i * cellHeight), when repositionNow is set.
public class UIGrid : MonoBehaviour {
	public float cellHeight = 200f;
	public bool repositionNow;

	void Update() {
		if (!repositionNow) return;
		repositionNow = false;
		int i = 0;
		for (int c = 0; c < transform.childCount; c++) {
			Transform t = transform.GetChild(c);
			if (!t.gameObject.activeSelf) continue;
			t.localPosition = new Vector3(0f, -i * cellHeight, t.localPosition.z);
			i++;
		}
	}
}

// ResetPosition scrolls back to the start: the position the view had when it woke.
public class UIScrollView : MonoBehaviour {
	Vector3 mStart;
	bool mHasStart;

	void Awake() {
		mStart = transform.localPosition;
		mHasStart = true;
	}

	public void ResetPosition() {
		if (mHasStart) transform.localPosition = mStart;
	}
}
