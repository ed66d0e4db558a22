// Stand-in for Unity 4's ParticleSystem (UnityEngine): no particles; plays for its duration (scaled time) or
// until stopped when looping.
using System;

namespace UnityEngine {
	public class ParticleSystem : Component {
		public bool loop { get; set; } = true;
		public float duration { get; internal set; } = 5f;
		bool on;
		double startedAt;

		public bool isPlaying { get { return on && (loop || Time.now - startedAt < duration); } }

		public void Play() {
			on = true;
			startedAt = Time.now;
		}
	}
}
