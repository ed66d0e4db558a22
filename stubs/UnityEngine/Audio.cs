// Stand-in for Unity 4's AudioSource and AudioClip (UnityEngine): no sound; a clip plays for its length in
// unscaled time (Time.realtimeSinceStartup), or until stopped when looping.
using System;

namespace UnityEngine {
	public class AudioClip : Object {
		internal AudioClip() { }
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		bool on;
		double startedAt;

		public bool isPlaying { get { return on && clip != null && (loop || Time.real - startedAt < clip.length); } }

		public void Play() {
			if (clip == null) return;
			on = true;
			startedAt = Time.real;
		}
		public void Stop() { on = false; }
	}
}
