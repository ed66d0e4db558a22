/// <summary>
/// Time formatting for the panels.
/// </summary>
public class TimeUtil {
	/// <summary>
	/// "mm:ss", e.g. 75 gives "01:15".
	/// </summary>
	public static string secondsToString(int seconds) {
		return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
	}
}
