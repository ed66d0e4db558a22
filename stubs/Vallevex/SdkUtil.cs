// Stand-in for the Vallevex TV-box game-pad SDK: key and axis values of a pad, which the host sets (Host.setPadKey).
using UnityEngine;

namespace Vallevex {
	public static class SdkUtil {
		// The value of key `key` on pad `pad` (0 or 1), as the host set it; 0 when never set.
		public static float getkeyData(int pad, int key, bool a, bool b = false) {
			return Host.getPadKey(pad, key);
		}
	}
}
