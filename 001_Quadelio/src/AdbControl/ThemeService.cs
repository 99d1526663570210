using System.Windows;
using ControlzEx.Theming;

namespace AdbControl;

/// <summary>
/// Applies the application's theme: a base scheme (Light, Dark) with an accent colour scheme.
/// </summary>
public static class ThemeService {
	private const string StartTheme = "Light.Blue";

	public static void Initialize() {
		ThemeManager.Current.ChangeTheme(Application.Current, StartTheme);
	}

	public static void ChangeAccent(string name) {
		ThemeManager.Current.ChangeThemeColorScheme(Application.Current, name);
	}

	public static void ChangeAppTheme(string name) {
		ThemeManager.Current.ChangeThemeBaseColor(Application.Current, name);
	}
}
