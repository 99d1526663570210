/*
 * Shared defaults: compile-time constants for the device root folder and action names, plus static
 * fields filled from resource accessors when the type is first used.
 */
namespace AdbControl;

/// <summary>
///     應用程式預設設定值。
/// </summary>
public static class AppSettingsDefaults {
	public const string RootDirectory = "/sdcard/";
	public const string FileTransferRetrieveAction = "FileTransferRetrieve";
	public const string OpenFileAction = "OpenFile";
	public const string OpenFileDirectoryAction = "OpenFileDirectory";

	/// <summary>
	/// These are mutable statics, so other code can change them at run time.
	/// </summary>
	public static string DataDirectory = a.Resources.DataDirectory();
	public static int ServerPort = 58526;
	public static string HostName = a.Resources.HostName();
	public static string ConfigPath = a.Resources.ConfigPath();
	public static string LogPath = a.Resources.ConfigPath();
	public static string BasePath = a.Resources.BasePath();
	/// <summary>
	/// Built once during type initialisation as prefix, then BasePath, then suffix; reassigning
	/// BasePath later updates neither this nor FileTransferRetrievePath.
	/// </summary>
	public static string ShortcutTargetPath = string.Concat(a.Resources.ShortcutTargetPrefix(), BasePath, a.Resources.ShortcutTargetSuffix());
	public static string ShortcutArguments = a.Resources.ShortcutArguments();
	public static string FileTransferRetrievePath = string.Concat(a.Resources.FileTransferRetrievePrefix(), BasePath, a.Resources.FileTransferRetrieveSuffix());
	public static string CacheDirectory = a.Resources.CacheDirectory();
	public static string TempDirectory = a.Resources.TempDirectory();
	public static string IconsDirectory = a.Resources.IconsDirectory();
}
