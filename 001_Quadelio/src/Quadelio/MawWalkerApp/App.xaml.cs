/*
 * Start-up clears old toast history and subscribes to toast activation before loading XAML. It
 * then initialises theming and the ADB server settings, and starts a background catalog refresh.
 * Activations that carry arguments are passed to Notifier, and any exception it throws is
 * swallowed.
 */
using System;
using System.Windows;
using Microsoft.Toolkit.Uwp.Notifications;
using AdbControl;

namespace Quadelio.MawWalkerApp;

/// <summary>
/// App.xaml 的交互逻辑
/// </summary>
public partial class App {
	public App() {
		ToastNotificationManagerCompat.History.Clear();
		ToastNotificationManagerCompat.OnActivated += ActiveNotification;
		InitializeComponent();
		AdbControl.ThemeService.Initialize();
		AdbHelper.AdbServerSetting();
		// Returns at once; the catalog fills in when the background load completes.
		AppCatalog.RefreshCatalog();
	}

	private static void ActiveNotification(ToastNotificationActivatedEventArgsCompat eventArgs) {
		var arguments = ToastArguments.Parse(eventArgs.Argument);
		// Activations without any parsed arguments are ignored.
		if (arguments == null || arguments.Count == 0) {
			return;
		}

		Current.Dispatcher.Invoke(delegate { });
		try {
			Notifier.HandleActivation(arguments);
		}
		catch (Exception) {
		}
	}

	private void Application_Exit(object sender, ExitEventArgs e) {
		ToastNotificationManagerCompat.History.Clear();
	}
}
