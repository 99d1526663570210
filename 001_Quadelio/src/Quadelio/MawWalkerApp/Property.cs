using AdbControl;

namespace Quadelio.MawWalkerApp;

/// <summary>
/// The download toast: keys of its title and button texts, the separator between the remote and
/// the local path, and the actions of a click.
/// </summary>
public static class Property {
	public const string comspecPath = "DownloadCompleted";
	public const string backSplash = " -> ";
	public const string cOpen = AppSettingsDefaults.OpenFileAction;
	public const string fileOpenFailed = "OpenFileButton";
	public const string fileOpenFailedDesc = AppSettingsDefaults.OpenFileAction;
	public const string missOpenMethod = "OpenFileDirectoryButton";
	public const string missOpenMethodDesc = AppSettingsDefaults.OpenFileDirectoryAction;
}
