using UnityEngine;

/// <summary>
/// The low-hp warning: the screen overlay sprite ("CameraObject/Sy/sy", which ScreenOverlaySyAction
/// flickers on monster deaths) pulses red while prepare keeps being called, and goes off 0.5 s
/// after the last call.
/// </summary>
public class ScreenOverlayAction : MonoBehaviour {
	public float end_ticket;
	protected Color old_color;

	/// <summary>
	/// Called on every check while a player is low on hp.
	/// </summary>
	public static void prepare() {
		GameObject camera_object = GameObject.Find("CameraObject");
		ScreenOverlayAction ac = camera_object.GetComponent<ScreenOverlayAction>();
		if (ac == null) {
			ac = camera_object.AddComponent<ScreenOverlayAction>();
			ac.old_color = getSprite().color;
		}
		ac.end_ticket = Time.time + 0.5f;
	}

	static SpriteRenderer getSprite() {
		return GameObject.Find("CameraObject/Sy/sy").GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// LateUpdate, so the overlay stays shown after ScreenOverlaySyAction hides it in Update.
	/// </summary>
	void LateUpdate() {
		SpriteRenderer sr = getSprite();
		if (Time.time >= end_ticket) {
			sr.color = old_color;
			sr.enabled = false;
			Destroy(this);
			return;
		}
		// Alpha runs from 0.2 to 0.8 and back about twice a second.
		sr.color = new Color(1, 0, 0, 0.5f + 0.3f * Mathf.Sin(Time.time * 12));
		sr.enabled = true;
	}
}
