using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace AdbControl;

/// <summary>
/// What the program does through Windows rather than adb: the app catalog kept in WSA's Start-menu
/// shortcuts, the icon cache, and WSA's settings and Files apps.
/// </summary>
public static class AdbActions {
	/// <summary>
	/// Package name to app for every Start-menu shortcut that launches a WSA app.
	/// </summary>
	public static IDictionary<string, PackageInfo> LoadPackages() {
		var packages = new ConcurrentDictionary<string, PackageInfo>();
		var shell = (c.WshShell)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid(a.Resources.WshShellClsid())));
		var target = Environment.ExpandEnvironmentVariables(AppSettingsDefaults.ShortcutTargetPath);
		var startMenu = Environment.GetFolderPath(Environment.SpecialFolder.Programs);
		foreach (var file in Directory.EnumerateFiles(startMenu, "*" + a.Resources.ShortcutExtension(), SearchOption.AllDirectories)) {
			var shortcut = shell.CreateShortcut(file) as IShortcut;
			if (shortcut == null || !target.Equals(shortcut.TargetPath, StringComparison.OrdinalIgnoreCase) ||
			    !shortcut.Arguments.StartsWith(AppSettingsDefaults.ShortcutArguments)) {
				continue;
			}

			var packageName = shortcut.Arguments.Substring(AppSettingsDefaults.ShortcutArguments.Length);
			packages[packageName] = new PackageInfo {
				PackageName = packageName,
				AppName = Path.GetFileNameWithoutExtension(file),
				IconPath = shortcut.IconLocation.Split(',')[0]
			};
		}

		return packages;
	}

	/// <summary>
	/// The icon WSA keeps for the package in its LocalState folder.
	/// </summary>
	public static string GetApkIconInCache(string packageName) {
		return Environment.ExpandEnvironmentVariables(AppSettingsDefaults.FileTransferRetrievePath) +
		       a.Resources.DirectorySeparator() + packageName + a.Resources.IconExtension();
	}

	public static void OpenSettings() {
		Process.Start(a.Resources.Explorer(), a.Resources.SettingsAppPrefix() + AppSettingsDefaults.BasePath + a.Resources.SettingsAppSuffix());
	}

	public static void OpenFiles() {
		Process.Start(Environment.ExpandEnvironmentVariables(AppSettingsDefaults.ShortcutTargetPath),
			AppSettingsDefaults.ShortcutArguments + a.Resources.FilesPackage());
	}
}
