// Stand-in for iTween: MoveTo (position or path), MoveBy and RotateBy as a component on the target, linear in time.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

// Keys are read without regard to case. Every ease type runs linear. The tween waits "delay" seconds,
// takes its start value, runs "time" seconds (default 1), and then removes itself unless it loops.
public class iTween : MonoBehaviour {
	public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInExpo, easeOutExpo, easeInOutExpo, linear, spring, easeInBack, easeOutBack, easeInOutBack, punch }
	public enum LoopType { none, loop, pingPong }

	enum Kind { MoveTo, MoveBy, RotateBy }

	Kind kind;
	Vector3[] points;     // MoveTo: the points passed through, in order
	bool fromCurrent;     // MoveTo: start from where the object is (iTween's "movetopath", default true)
	bool isLocal;         // MoveTo: points are local positions
	Vector3 amount;       // MoveBy / RotateBy
	Vector3 start;        // MoveBy / RotateBy: the value when the tween began
	float time = 1f;
	float delay;
	LoopType loopType = LoopType.none;
	float clock;
	bool running;

	public static Hashtable Hash(params object[] args) {
		if (args.Length % 2 != 0) throw new ArgumentException("iTween.Hash needs key/value pairs");
		Hashtable h = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	// "position" (Vector3) or "path" (Vector3[]), "time", "delay", "islocal", "movetopath".
	public static void MoveTo(GameObject target, Hashtable args) {
		iTween tw = launch(target, args, Kind.MoveTo);
		object path = arg(args, "path");
		if (path != null) {
			tw.points = (Vector3[])path;
			object m = arg(args, "movetopath");
			tw.fromCurrent = m == null || (bool)m;
		} else {
			tw.points = new Vector3[] { (Vector3)arg(args, "position") };
			tw.fromCurrent = true;
		}
		object local = arg(args, "islocal");
		tw.isLocal = local != null && (bool)local;
	}

	// "x", "y", "z" world units, "time", "delay", "loopType".
	public static void MoveBy(GameObject target, Hashtable args) {
		launch(target, args, Kind.MoveBy).amount = amounts(args);
	}

	// "x", "y", "z" in full turns (x 360 degrees), "time", "delay", "loopType".
	public static void RotateBy(GameObject target, Hashtable args) {
		launch(target, args, Kind.RotateBy).amount = amounts(args) * 360f;
	}

	static iTween launch(GameObject target, Hashtable args, Kind kind) {
		iTween tw = target.AddComponent<iTween>();
		tw.kind = kind;
		object v = arg(args, "time");
		if (v != null) tw.time = num(v);
		v = arg(args, "delay");
		if (v != null) tw.delay = num(v);
		v = arg(args, "looptype");
		if (v != null) tw.loopType = v is LoopType ? (LoopType)v : (LoopType)Enum.Parse(typeof(LoopType), v.ToString(), true);
		return tw;
	}

	static Vector3 amounts(Hashtable args) {
		object x = arg(args, "x"), y = arg(args, "y"), z = arg(args, "z");
		return new Vector3(x == null ? 0f : num(x), y == null ? 0f : num(y), z == null ? 0f : num(z));
	}

	static object arg(Hashtable args, string key) {
		foreach (DictionaryEntry e in args) {
			if (string.Equals(e.Key as string, key, StringComparison.OrdinalIgnoreCase)) return e.Value;
		}
		return null;
	}

	static float num(object v) { return Convert.ToSingle(v, CultureInfo.InvariantCulture); }

	void Update() {
		clock += Time.deltaTime;
		if (clock < delay) return;
		if (!running) {
			running = true;
			begin();
		}
		float t = time > 0f ? (clock - delay) / time : 1f;
		if (t >= 1f) {
			if (loopType == LoopType.none) {
				apply(1f);
				Destroy(this);
				return;
			}
			float turns = (float)Math.Floor(t);
			t -= turns;
			if (loopType == LoopType.pingPong && ((int)turns) % 2 == 1) t = 1f - t;
		}
		apply(t);
	}

	void begin() {
		if (kind == Kind.MoveTo) {
			if (fromCurrent) {
				Vector3[] all = new Vector3[points.Length + 1];
				all[0] = isLocal ? transform.localPosition : transform.position;
				Array.Copy(points, 0, all, 1, points.Length);
				points = all;
			}
		} else if (kind == Kind.MoveBy) {
			start = transform.position;
		} else {
			start = transform.localEulerAngles;
		}
	}

	void apply(float t) {
		if (kind == Kind.MoveTo) {
			// equal time for each stretch between two points
			int n = points.Length - 1;
			Vector3 p = points[0];
			if (n > 0) {
				float s = t * n;
				int i = Math.Min((int)s, n - 1);
				p = points[i] + (points[i + 1] - points[i]) * (s - i);
			}
			if (isLocal) transform.localPosition = p;
			else transform.position = p;
		} else if (kind == Kind.MoveBy) {
			transform.position = start + amount * t;
		} else {
			transform.localEulerAngles = start + amount * t;
		}
	}
}
