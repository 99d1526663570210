/*
 * Window hosting a WebView control: callers show it and then await NavigateAsync. Its buttons open
 * the current page externally, go back, or reload. Button failures go to
 * Diagnostics2.ShowException instead of propagating. Closing the window disposes the WebView, so a
 * closed window is not navigated again.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using Quadelio.WebView.Lahabrea;
using AdbControl;

namespace Quadelio.MawWalkerApp;

/// <summary>
/// AndroidWebViewWindow.xaml 的交互逻辑
/// </summary>
public partial class AndroidWebViewWindow : MetroWindow {
	public AndroidWebViewWindow() {
		InitializeComponent();
	}

	public async Task NavigateAsync(string url) {
		await this.WebView.Navigate(url);
	}

	private void HyperlinkButton_Click(object sender, RoutedEventArgs e) {
		try {
			// UseShellExecute makes the current URL open in the system's default handler rather
			// than being started as a program path.
			Process.Start(new ProcessStartInfo(this.WebView.CurrentUrl.ToString()) { UseShellExecute = true });
		}
		catch (Exception exception) {
			Diagnostics2.ShowException(exception);
		}
	}

	private void BackButton_Click(object sender, RoutedEventArgs e) {
		try {
			this.WebView.GoBack();
		}
		catch (Exception exception) {
			Diagnostics2.ShowException(exception);
		}
	}

	private void RefreshButton_Click(object sender, RoutedEventArgs e) {
		try {
			this.WebView.Reload();
		}
		catch (Exception exception) {
			Diagnostics2.ShowException(exception);
		}
	}
	
	private void AndroidWebViewWindow_Closing(object? sender, CancelEventArgs e) {
		// Releases the web control when the window closes; after this, the WebView must not be
		// used.
		this.WebView.Dispose();
	}
}
