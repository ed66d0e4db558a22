// Stand-in for Unity 4's Handheld and FullScreenMovieControlMode (UnityEngine): no movie plays; the call is logged.
using System;

namespace UnityEngine {
	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

	public static class Handheld {
		// Returns at once, as if the movie had played to its end.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) {
			Debug.Log("PlayFullScreenMovie " + path);
			return true;
		}
	}
}
