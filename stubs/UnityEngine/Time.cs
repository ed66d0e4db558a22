// Stand-in for Unity 4's Time (UnityEngine): simulated clock advanced by Host.step; time is the current frame's time.
using System;

namespace UnityEngine {
	public static class Time {
		internal static double now, real;  // scaled time, unscaled time
		static float delta, scale = 1;

		public static float time { get { return (float)now; } }
		public static float deltaTime { get { return delta; } }
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static float timeScale { get { return scale; } set { scale = Math.Max(0, value); } }

		// Start of a frame: dt of unscaled time has passed since the last one.
		internal static void advance(float dt) {
			delta = dt * scale;
			now += delta;
			real += dt;
		}
		internal static void reset() { now = real = 0; delta = 0; scale = 1; }
	}
}
