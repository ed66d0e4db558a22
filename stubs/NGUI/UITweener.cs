// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenScale, TweenPosition, TweenRotation, TweenColor): linear, by style.
using System;
using UnityEngine;

// Runs while enabled: waits `delay`, then moves its factor from 0 to 1 over `duration` and applies it.
// Once: stops at 1, disables itself and sends callWhenFinished to eventReceiver. Loop wraps, PingPong bounces.
// Re-enabling continues from the current factor; ResetToBeginning goes back to 0 and applies `from`.
public abstract class UITweener : MonoBehaviour {
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;
	public float delay = 0f;
	public bool ignoreTimeScale = true;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor = 0f;
	float mDirection = 1f;
	bool mStarted = false;
	float mStartTime = 0f;

	public void ResetToBeginning() {
		mStarted = false;
		mFactor = 0f;
		mDirection = 1f;
		OnUpdate(0f, false);
	}

	void Update() {
		float dt = ignoreTimeScale ? realDelta() : Time.deltaTime;
		float now = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		if (!mStarted) {
			mStarted = true;
			mStartTime = now + delay;
		}
		if (now < mStartTime) return;

		mFactor += mDirection * (duration > 0f ? dt / duration : 1000f);
		if (style == Style.Loop) {
			if (mFactor > 1f) mFactor -= (float)Math.Floor(mFactor);
		} else if (style == Style.PingPong) {
			if (mFactor > 1f) {
				mFactor = 1f - (mFactor - (float)Math.Floor(mFactor));
				mDirection = -mDirection;
			} else if (mFactor < 0f) {
				mFactor = -mFactor;
				mFactor -= (float)Math.Floor(mFactor);
				mDirection = -mDirection;
			}
		}

		if (style == Style.Once && (mFactor >= 1f || mFactor < 0f)) {
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor, true);
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished);
		} else {
			OnUpdate(mFactor, false);
		}
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// Unscaled frame time: the scaled one undone while time runs, else the step of realtimeSinceStartup
	// since the last frame any tween saw (like NGUI's RealTime, clamped to one second).
	static float sRealTime, sRealDelta;

	static float realDelta() {
		float now = Time.realtimeSinceStartup;
		if (now != sRealTime) {
			sRealDelta = Mathf.Clamp01(now - sRealTime);
			sRealTime = now;
		}
		return Time.timeScale > 0f ? Time.deltaTime / Time.timeScale : sRealDelta;
	}
}

// Fades the widget on its object, or else every widget below it (a whole panel).
public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished) {
		float a = from + (to - from) * factor;
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) {
			w.alpha = a;
			return;
		}
		foreach (UIWidget c in GetComponentsInChildren<UIWidget>(true)) c.alpha = a;
	}
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished) {
		transform.localScale = from + (to - from) * factor;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) {
		transform.localPosition = from + (to - from) * factor;
	}
}

public class TweenRotation : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished) {
		transform.localEulerAngles = from + (to - from) * factor;
	}
}

public class TweenColor : UITweener {
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor, bool isFinished) {
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = Color.Lerp(from, to, factor);
	}
}
