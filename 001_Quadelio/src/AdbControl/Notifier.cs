using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Toolkit.Uwp.Notifications;

namespace AdbControl;

/// <summary>
/// Windows toasts and what their clicks do.
/// </summary>
public static class Notifier {
	/// <summary>
	/// Shows a toast; each argument comes back when it or a button is clicked, and each button is
	/// (content, argument key, argument value).
	/// </summary>
	public static void ProcessRun(string title, string text, IDictionary<string, string> arguments, IEnumerable<Tuple<string, string, string>> buttons) {
		var builder = new ToastContentBuilder().AddText(title).AddText(text);
		foreach (var argument in arguments) {
			builder.AddArgument(argument.Key, argument.Value);
		}

		foreach (var button in buttons) {
			builder.AddButton(new ToastButton().SetContent(button.Item1).AddArgument(button.Item2, button.Item3));
		}

		builder.Show();
	}

	/// <summary>
	/// A button's action goes before the toast's own: OpenFile opens the file at the path argument,
	/// OpenFileDirectory opens its folder with the file selected.
	/// </summary>
	public static void HandleActivation(ToastArguments arguments) {
		if (!arguments.TryGetValue(AppSettingsDefaults.IconsDirectory, out var action) &&
		    !arguments.TryGetValue(AppSettingsDefaults.CacheDirectory, out action)) {
			return;
		}

		var path = arguments.Get(AppSettingsDefaults.TempDirectory);
		if (action == AppSettingsDefaults.OpenFileAction) {
			Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
		}
		else if (action == AppSettingsDefaults.OpenFileDirectoryAction) {
			Process.Start(a.Resources.Explorer(), "/select,\"" + path + "\"");
		}
	}
}
