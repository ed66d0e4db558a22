using UnityEngine;

/// <summary>
/// A hit-stop: Time.timeScale drops to timeScale for duration seconds of real time, then the old
/// scale comes back. Another hit meanwhile only extends it.
/// </summary>
public class SlowDownAction : MonoBehaviour {
	protected float old_scale = 1f;
	protected float end_time;

	public static void prepare(float timeScale, float duration) {
		SlowDownAction action;
		GameObject go = GameObject.Find("SlowDownAction");
		if (go == null) {
			go = new GameObject("SlowDownAction");
			action = go.AddComponent<SlowDownAction>();
			action.old_scale = Time.timeScale;
		} else {
			action = go.GetComponent<SlowDownAction>();
		}
		Time.timeScale = timeScale;
		action.end_time = Time.realtimeSinceStartup + duration;
	}

	void Update() {
		if (Time.realtimeSinceStartup >= end_time) {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Also runs when a scene change destroys the object early, so the scale is never left slowed.
	/// </summary>
	void OnDestroy() {
		Time.timeScale = old_scale;
	}
}
