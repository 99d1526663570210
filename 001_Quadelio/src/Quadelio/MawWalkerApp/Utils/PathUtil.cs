using System.IO;

namespace Quadelio.MawWalkerApp.Utils;

/// <summary>
/// Rules of the device's "/"-separated paths.
/// </summary>
public static class PathUtil {
	/// <summary>
	/// The folder above, ending in "/": "/sdcard/Download" and "/sdcard/Download/" give "/sdcard/",
	/// and "/" stays "/".
	/// </summary>
	public static string GetParentPath(string path) {
		var trimmed = path.TrimEnd('/');
		return trimmed.Length == 0 ? "/" : trimmed.Substring(0, trimmed.LastIndexOf('/') + 1);
	}

	/// <summary>
	/// The name inside the folder, joined with exactly one "/".
	/// </summary>
	public static string MaWBackSplash(string directory, string name) {
		return directory.TrimEnd('/') + "/" + name.TrimStart('/');
	}

	/// <summary>
	/// The file name of a local path.
	/// </summary>
	public static string GetFilename(string localPath) {
		return Path.GetFileName(localPath);
	}
}
