// Stand-in for NGUI's NGUITools: BringForward (panel depths) and UpdateWidgetCollider (collider around the widgets).
using System;
using UnityEngine;

public static class NGUITools {
	// Raises the UIPanels under go (keeping their order) above every other active panel in the scene.
	public static void BringForward(GameObject go) {
		UIPanel[] mine = go.GetComponentsInChildren<UIPanel>(true);
		if (mine.Length == 0) return;
		int top = int.MinValue;
		foreach (GameObject root in Host.roots()) {
			foreach (UIPanel p in root.GetComponentsInChildren<UIPanel>()) {
				if (Array.IndexOf(mine, p) < 0 && p.depth > top) top = p.depth;
			}
		}
		int low = int.MaxValue;
		foreach (UIPanel p in mine) low = Math.Min(low, p.depth);
		if (top == int.MinValue || low > top) return;
		int shift = top + 1 - low;
		foreach (UIPanel p in mine) p.depth += shift;
	}

	// Sizes go's BoxCollider to the rectangle around its active widgets (width x height each, centred on
	// the widget, relative to go's position; rotation and scale are not applied).
	public static void UpdateWidgetCollider(GameObject go) {
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) return;
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) {
			box.center = Vector3.zero;
			box.size = Vector3.zero;
			return;
		}
		float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
		foreach (UIWidget w in widgets) {
			Vector3 c = w.transform.position - go.transform.position;
			minX = Math.Min(minX, c.x - w.width * 0.5f);
			maxX = Math.Max(maxX, c.x + w.width * 0.5f);
			minY = Math.Min(minY, c.y - w.height * 0.5f);
			maxY = Math.Max(maxY, c.y + w.height * 0.5f);
		}
		box.center = new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, 0f);
		box.size = new Vector3(maxX - minX, maxY - minY, 0f);
	}
}
