using System;
using System.Diagnostics;
using System.Linq;
using System.Resources;
using System.Windows;

namespace AdbControl;

/// <summary>
/// Messages to the user and the display texts; the texts live in Diagnostics2.resx beside this file.
/// </summary>
public static class Diagnostics2 {
	private static readonly ResourceSet Texts = new ResourceSet(typeof(Diagnostics2).Assembly.GetManifestResourceStream(typeof(Diagnostics2).FullName + ".resources"));

	/// <summary>
	/// The display text for a key, or null for a key that has none.
	/// </summary>
	public static string GetResourceString(string key) {
		return Texts.GetString(key);
	}

	public static void ShowException(Exception exception) {
		Error(exception.Message);
	}

	/// <summary>
	/// Shows an information text.
	/// </summary>
	public static void hg(string text) {
		MessageBox.Show(text, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
	}

	public static void Error(string text) {
		MessageBox.Show(text, GetResourceString(Resources.ErrorTitleKey()), MessageBoxButton.OK, MessageBoxImage.Error);
	}

	public static void LogException(Exception exception) {
		Trace.TraceError(exception.ToString());
	}

	public static void ReportInvalidUrl(string url) {
		Error(string.Format(GetResourceString("InvalidUrl"), url));
	}

	/// <summary>
	/// Name and version of each assembly the application references, one a line.
	/// </summary>
	public static string DotnetDependencies() {
		return string.Join(Environment.NewLine, typeof(Diagnostics2).Assembly.GetReferencedAssemblies().Select(x => $"{x.Name} {x.Version}"));
	}
}
