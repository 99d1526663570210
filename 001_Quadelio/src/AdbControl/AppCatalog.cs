/*
 * Keeps an in-memory map from package name to PackageInfo for lookups. When a background
 * AdbActions.LoadPackages run completes, the map is replaced as a whole. RefreshCatalog takes a
 * one-slot semaphore before starting the load, and OnCatalogLoaded releases it, so loads started
 * here never overlap. LaunchAppAsync sends http and https URLs to a new AndroidWebViewWindow and
 * any other absolute URI to the shared AdbDeviceManager. That manager is built lazily on first
 * use, and the process ends if construction throws. Shortcut creation runs off the calling thread
 * and hands back failures as a returned exception instead of throwing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Quadelio.MawWalkerApp;

namespace AdbControl;

/// <summary>
///     已安裝應用清單及其啟動、捷徑相關方法合集。
/// </summary>
public class AppCatalog {
	/// <summary>
	/// Not readonly because OnCatalogLoaded swaps in the loaded dictionary by reference assignment,
	/// so readers see either the old map or the new one.
	/// </summary>
	private static IDictionary<string, PackageInfo> _apps = new ConcurrentDictionary<string, PackageInfo>();
	/// <summary>
	/// Lazy defers building the device manager until WsaInstance is first read, and its default
	/// thread-safe mode runs the factory once.
	/// </summary>
	private static readonly Lazy<AdbDeviceManager> _wsaInstance = new Lazy<AdbDeviceManager>(CreateWsaInstance);
	/// <summary>
	/// Initial and maximum count of one: RefreshCatalog takes the slot and OnCatalogLoaded gives it
	/// back.
	/// </summary>
	private static readonly SemaphoreSlim _refreshLock = new SemaphoreSlim(1, 1);

	public static AdbDeviceManager WsaInstance => _wsaInstance.Value;

	/// <summary>
	///     根據包名查找應用資訊。
	/// </summary>
	public static PackageInfo FindApp(string packageName) {
		// Null, empty or whitespace names return null without touching the map.
		if (string.IsNullOrWhiteSpace(packageName)) {
			return null;
		}

		return _apps.TryGetValue(packageName, out var info) ? info : null;
	}

	/// <summary>
	///     根據包名獲取應用名稱。
	/// </summary>
	public static string GetAppName(string packageName) {
		if (string.IsNullOrWhiteSpace(packageName)) {
			return string.Empty;
		}

		// An unknown package yields an empty string, the same as a blank name, so callers cannot
		// tell the two cases apart.
		return _apps.TryGetValue(packageName, out var info) ? info.AppName : string.Empty;
	}

	/// <summary>
	///     在桌面建立應用捷徑。
	/// </summary>
	/// <returns>返回捕獲的異常對象（如果有的話），否則null。</returns>
	public static async Task<Exception> CreateShortcutAsync(string appId, string name) {
		// Bad input is returned rather than thrown, keeping to the method's rule of handing every
		// exception back to the caller.
		if (string.IsNullOrWhiteSpace(appId) || string.IsNullOrWhiteSpace(name)) {
			return new ArgumentException();
		}

		try {
			// The COM shell work runs on a thread-pool thread, and any exception it throws
			// surfaces at this await and is caught below.
			await Task.Run(() => CreateDesktopShortcut(name, appId));
			return null;
		}
		catch (Exception e) {
			return e;
		}
	}

	/// <summary>
	///     在背景刷新應用清單。
	/// </summary>
	public static void RefreshCatalog() {
		try {
			// A taken slot means a load is already running, so this call is dropped instead of
			// queuing behind it.
			if (_refreshLock.CurrentCount == 0) {
				return;
			}

			// The slot is held until OnCatalogLoaded runs; releasing it any earlier would let a
			// second load start before the first finishes.
			_refreshLock.Wait();
			// A plain ContinueWith runs whether the load succeeds, faults or is cancelled, so the
			// slot is always released.
			Task.Factory.StartNew<IDictionary<string, PackageInfo>>(AdbActions.LoadPackages).ContinueWith(OnCatalogLoaded);
		}
		catch (Exception) {
		}
	}

	/// <summary>
	///     開啟網址或應用。
	/// </summary>
	public static async Task LaunchAppAsync(string url) {
		// Relative or malformed strings are reported and dropped; a bare word with no scheme fails
		// UriKind.Absolute.
		if (!Uri.TryCreate(url, UriKind.Absolute, out var uri)) {
			Diagnostics2.ReportInvalidUrl(url);
			return;
		}

		// Uri stores the scheme in lower case, so an upper-case HTTPS address also matches here.
		if (Uri.UriSchemeHttps.Equals(uri.Scheme) || Uri.UriSchemeHttp.Equals(uri.Scheme)) {
			var window = new AndroidWebViewWindow();
			window.Show();
			await window.NavigateAsync(url);
			return;
		}

		// Every other scheme goes to the device manager, which is created here if nothing has used
		// it yet.
		await WsaInstance.OpenUrlAsync(url);
	}

	private static void OnCatalogLoaded(Task<IDictionary<string, PackageInfo>> task) {
		// A faulted or cancelled load, or a null result, keeps the previous catalog instead of
		// clearing it.
		if (task.Status == TaskStatus.RanToCompletion && task.Result != null) {
			_apps = task.Result;
		}

		_refreshLock.Release();
	}

	private static AdbDeviceManager CreateWsaInstance() {
		try {
			return new AdbDeviceManager();
		}
		catch (Exception e) {
			// The app cannot continue without a device manager, so the error is shown and the
			// process exits with code -1.
			MessageBox.Show(e.Message, Diagnostics2.GetResourceString(a.Resources.ErrorTitleKey()), MessageBoxButton.OK, MessageBoxImage.Hand);
			Environment.Exit(-1);
			throw;
		}
	}

	private static void CreateDesktopShortcut(string shortcutName, string appId) {
		// Creates the shell COM object from a class id read from resources and casts it to
		// c.WshShell.
		var shell = (c.WshShell)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid(a.Resources.WshShellClsid())));
		var desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
		// The shortcut path joins the desktop folder, a separator, the given name and an
		// extension; every part except the name comes from resources.
		var shortcut = shell.CreateShortcut(desktop + a.Resources.DirectorySeparator() + shortcutName + a.Resources.ShortcutExtension()) as IShortcut;
		shortcut.TargetPath = AppSettingsDefaults.ShortcutTargetPath;
		// The app id is appended directly after the fixed argument prefix, so the target program
		// receives it on its command line.
		shortcut.Arguments = AppSettingsDefaults.ShortcutArguments + appId;
		shortcut.IconLocation = AdbActions.GetApkIconInCache(appId);
		shortcut.Save();
	}
}
