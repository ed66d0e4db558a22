using UnityEngine;

/// <summary>
/// On the main camera's parent: keeps the camera over the player on x. The statics give the x range
/// that the camera sees on the players' line, and work without an instance.
/// </summary>
public class WatchPlayerBehaviour : MonoBehaviour {
	public static WatchPlayerBehaviour instance;
	public Transform target;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Only x follows, so camera shakes on y and the depth stay as they are. Without a target the
	/// current player 1 is followed.
	/// </summary>
	void LateUpdate() {
		if (target == null && Game.playerObject != null)
			target = Game.playerObject.transform;
		if (target == null)
			return;
		Vector3 pos = transform.position;
		pos.x = target.position.x;
		transform.position = pos;
		// The parallax layers follow the same position, once the player's pad has cached them (InputPad.start).
		if (target.GetComponent<InputPad>() != null)
			InputPad.moveAfterMap(pos);
	}

	/// <summary>
	/// The camera's parent stands on the players' line, so the view is measured at its depth.
	/// </summary>
	public static void getVisibleRect(out float left, out float right) {
		Camera cam = Camera.main;
		float dist = cam.transform.parent.position.z - cam.transform.position.z;
		left = cam.ViewportToWorldPoint(new Vector3(0, 0.5f, dist)).x;
		right = cam.ViewportToWorldPoint(new Vector3(1, 0.5f, dist)).x;
	}

	public static float getHalfWidth() {
		float left, right;
		getVisibleRect(out left, out right);
		return (right - left) / 2;
	}

	public static float getLeftRegionX() {
		float left, right;
		getVisibleRect(out left, out right);
		return left;
	}

	public static float getRightRegionX() {
		float left, right;
		getVisibleRect(out left, out right);
		return right;
	}
}
