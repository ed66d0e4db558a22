using UnityEngine;

/// <summary>
/// Holds an animation at its normal playback speed every frame. HitSpeedAction disables it while a
/// hit slow-down runs and enables it again afterwards.
/// </summary>
public class SpeedAction : MonoBehaviour {
	public AnimationState animState;
	public float speed = 1f;

	void Update() {
		animState.speed = speed;
	}
}
