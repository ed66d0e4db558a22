using System.IO.Compression;

public class ZipUtil {
	/// <summary>
	/// Extracts every entry of zipFile under targetDir, replacing files that are already there.
	/// </summary>
	public static void Unzip(string zipFile, string targetDir) {
		ZipFile.ExtractToDirectory(zipFile, targetDir, true);
	}
}
