/*
 * Code-behind for the main window. It sets a shared empty data context before loading XAML and
 * lets other code hide and re-show the window. It also stops the process list refresh timer on any
 * tab change and opens a URL taken from resources.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using AdbControl;
using Quadelio.MawWalkerApp.Functions;

namespace Quadelio.MawWalkerApp;

/// <summary>
///     MainWindow.xaml 的交互逻辑
/// </summary>
public partial class MainWindow {
	public static readonly EmptyModel ViewModel = new();

	public MainWindow() {
		// Set before InitializeComponent so bindings created while XAML loads already see the
		// context.
		DataContext = ViewModel;
		InitializeComponent();
	}


	/// <summary>
	///     隱去主窗口。
	/// </summary>
	internal void HideWindow() {
		Hide();
	}

	/// <summary>
	///     顯示主窗口。
	/// </summary>
	internal void ShowWindow() {
		Show();
		// Activate brings the window to the front and gives it focus, which Show alone does not
		// do.
		Activate();
	}


	private void Tabs_SelectionChanged(object sender, SelectionChangedEventArgs e) {
		// Any tab change stops the timer, including a switch to the process list tab itself.
		if (ProcessListTab.RefreshTimer.Enabled)
			ProcessListTab.RefreshTimer.Enabled = false;
	}

	private void GithubButton_Click(object sender, RoutedEventArgs e) {
		// UseShellExecute hands the URL to the default browser instead of starting it as an
		// executable.
		_ = Process.Start(new ProcessStartInfo(a.Resources.GithubUrl()) { UseShellExecute = true });
	}
}
