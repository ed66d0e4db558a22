// Stand-in for Unity 4's legacy animation and Animator (UnityEngine): Animation, AnimationState, AnimationClip,
// AnimationCurve, Keyframe, Animator, AnimationInfo, RuntimeAnimatorController, WrapMode. Clips have a name and a
// length (from the view file); playing only tracks time (Time.time, so it follows timeScale).
using System;
using System.Collections.Generic;
using System.Xml;

namespace UnityEngine {
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object {
		public AnimationClip() { }
		public float length { get; internal set; }
		public WrapMode wrapMode { get; set; }

		// <clip name="move" length="0.5" wrapMode="Loop"/> children of a view element; the first becomes the default.
		internal static void readClips(XmlElement e, List<AnimationClip> clips) {
			foreach (XmlNode n in e.ChildNodes) {
				if (!(n is XmlElement c)) continue;
				if (c.Name != "clip") throw new FormatException("view: <" + e.Name + "> holds only <clip> elements, not <" + c.Name + ">");
				var clip = new AnimationClip();
				ViewLoader.apply(clip, c);
				clips.Add(clip);
			}
		}
	}

	public class AnimationState {
		readonly Animation anim;
		readonly AnimationClip c;
		float spd = 1;
		double t, stamp;        // local time, and the Time.time it was last brought up to
		bool on;
		internal double endedAt; // Time.time at which a finished play ended

		internal AnimationState(Animation anim, AnimationClip clip) { this.anim = anim; c = clip; }

		public AnimationClip clip { get { return c; } }
		public WrapMode wrapMode { get; set; }
		public float speed { get { return spd; } set { advance(); spd = value; } }

		internal bool playing { get { advance(); return on; } }
		internal void start(double at) { t = 0; stamp = at; on = true; advance(); }
		internal void stop() { on = false; t = 0; }

		bool loops {
			get {
				WrapMode w = wrapMode != WrapMode.Default ? wrapMode : c.wrapMode != WrapMode.Default ? c.wrapMode : anim.wrapMode;
				return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever;
			}
		}

		void advance() {
			double now = Time.now;
			if (on) {
				t += (now - stamp) * spd;
				if (!loops && (t >= c.length || t < 0)) {
					on = false;
					endedAt = spd > 0 ? now - (t - c.length) / spd : now;
					t = 0;
				}
			}
			stamp = now;
		}
	}

	public class Animation : Behaviour {
		internal List<AnimationClip> clips = new List<AnimationClip>();
		public AnimationClip clip { get; set; }      // the default clip
		public WrapMode wrapMode { get; set; }

		// Play state is per instance: Instantiate gives the copy a fresh one.
		sealed class Playback {
			internal readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
			internal string queued;
		}
		Playback play = new Playback();

		internal void readView(XmlElement e) {
			AnimationClip.readClips(e, clips);
			if (clip == null && clips.Count > 0) clip = clips[0];
		}

		public AnimationClip GetClip(string name) {
			foreach (var c in clips) if (c.name == name) return c;
			return null;
		}

		public AnimationState this[string name] { get { return state(GetClip(name)); } }

		AnimationState state(AnimationClip c) {
			if (c == null) return null;
			if (!play.states.TryGetValue(c.name, out var s) || s.clip != c) play.states[c.name] = s = new AnimationState(this, c);
			return s;
		}

		public bool Play() { return clip != null && play1(state(clip)); }
		public bool Play(string name) {
			var s = this[name];
			if (s == null) { Debug.Log("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			return play1(s);
		}
		// Like Unity: stops the others; a clip that is still playing goes on without rewinding.
		bool play1(AnimationState s) {
			play.queued = null;
			foreach (var o in play.states.Values) if (o != s) o.stop();
			if (!s.playing) s.start(Time.now);
			return true;
		}

		// Plays after the current clips have finished.
		public AnimationState PlayQueued(string name) {
			var s = this[name];
			if (s == null) return null;
			if (isPlaying) play.queued = name; else play1(s);
			return s;
		}

		public void Stop() {
			play.queued = null;
			foreach (var s in play.states.Values) s.stop();
		}

		public void Sample() { }

		public bool IsPlaying(string name) {
			runQueue();
			return play.states.TryGetValue(name, out var s) && s.playing;
		}

		public bool isPlaying {
			get {
				runQueue();
				foreach (var s in play.states.Values) if (s.playing) return true;
				return false;
			}
		}

		// starts a queued clip from the moment the others ended
		void runQueue() {
			if (play.queued == null) return;
			double end = 0;
			foreach (var s in play.states.Values) {
				if (s.playing) return;
				end = Math.Max(end, s.endedAt);
			}
			var q = this[play.queued];
			play.queued = null;
			q?.start(end);
		}
	}

	public class AnimationCurve {
		Keyframe[] k;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys {
			get { return (Keyframe[])k.Clone(); }
			set { k = value == null ? new Keyframe[0] : (Keyframe[])value.Clone(); Array.Sort(k, (a, b) => a.time.CompareTo(b.time)); }
		}
		public int length { get { return k.Length; } }

		// linear between keys, the end values beyond them
		public float Evaluate(float time) {
			if (k.Length == 0) return 0;
			if (time <= k[0].time) return k[0].value;
			for (int i = 1; i < k.Length; i++)
				if (time <= k[i].time) {
					float span = k[i].time - k[i - 1].time;
					float f = span > 0 ? (time - k[i - 1].time) / span : 1;
					return k[i - 1].value + (k[i].value - k[i - 1].value) * f;
				}
			return k[k.Length - 1].value;
		}
	}

	public struct Keyframe {
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public struct AnimationInfo {
		public AnimationClip clip;
	}

	public class RuntimeAnimatorController : Object { }

	// Holds clips (<clip> children in the view, like Animation); the current one is the last played, else the first.
	public class Animator : Behaviour {
		internal List<AnimationClip> clips = new List<AnimationClip>();
		string current;

		internal void readView(XmlElement e) { AnimationClip.readClips(e, clips); }

		public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex) {
			AnimationClip c = null;
			foreach (var x in clips) if (x.name == current) c = x;
			if (c == null && clips.Count > 0) c = clips[0];
			return c == null ? new AnimationInfo[0] : new[] { new AnimationInfo { clip = c } };
		}

		public void Play(string stateName, int layer, float normalizedTime) { current = stateName; }
	}
}
