// Stand-in for ControlzEx.Theming (brought in by MahApps.Metro, not served here): a theme is a base
// scheme (Light/Dark) with a colour scheme, and changing it swaps the theme's dictionary in the
// application's resources.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace ControlzEx.Theming
{
    public class Theme
    {
        public Theme(string baseColorScheme, string colorScheme, Color accent)
        {
            BaseColorScheme = baseColorScheme;
            ColorScheme = colorScheme;
            ShowcaseBrush = new SolidColorBrush(accent);
            var dark = baseColorScheme == ThemeManager.BaseColorDark;
            Resources = new ResourceDictionary
            {
                ["MahApps.Brushes.ThemeForeground"] = new SolidColorBrush(dark ? Colors.White : Colors.Black),
                ["MahApps.Brushes.ThemeBackground"] = new SolidColorBrush(dark ? Color.FromRgb(0x25, 0x25, 0x25) : Colors.White),
                ["MahApps.Brushes.Accent"] = ShowcaseBrush
            };
        }

        public string Name => BaseColorScheme + "." + ColorScheme;

        public string BaseColorScheme { get; }

        public string ColorScheme { get; }

        public Brush ShowcaseBrush { get; }

        public ResourceDictionary Resources { get; }
    }

    public class ThemeManager
    {
        public const string BaseColorLight = "Light";
        public const string BaseColorDark = "Dark";

        private static readonly Dictionary<string, Color> Accents = new()
        {
            ["Blue"] = Color.FromRgb(0x11, 0x9E, 0xDA),
            ["Green"] = Color.FromRgb(0x60, 0xA9, 0x17),
            ["Orange"] = Color.FromRgb(0xFA, 0x68, 0x00),
            ["Purple"] = Color.FromRgb(0x6A, 0x00, 0xFF),
            ["Red"] = Color.FromRgb(0xE5, 0x14, 0x00),
            ["Teal"] = Color.FromRgb(0x00, 0xAB, 0xA9)
        };

        public static ThemeManager Current { get; } = new();

        /// <summary>
        /// Only twelve themes exist here, Light and Dark each with six colour schemes built in
        /// code, and each theme's dictionary holds just three brushes; the real ThemeManager
        /// gathers its themes, with their full resource sets, from the theme libraries' resources.
        /// </summary>
        public IReadOnlyList<Theme> Themes { get; } = new[] { BaseColorLight, BaseColorDark }
            .SelectMany(baseColor => Accents.Select(accent => new Theme(baseColor, accent.Key, accent.Value)))
            .ToList();

        public Theme DetectTheme(Application app)
        {
            return Themes.FirstOrDefault(theme => app.Resources.MergedDictionaries.Contains(theme.Resources));
        }

        public Theme ChangeTheme(Application app, string themeName)
        {
            var theme = Themes.FirstOrDefault(x => x.Name == themeName);
            if (theme == null)
                return null;
            var current = DetectTheme(app);
            if (current != null)
                app.Resources.MergedDictionaries.Remove(current.Resources);
            app.Resources.MergedDictionaries.Add(theme.Resources);
            return theme;
        }

        public Theme ChangeThemeBaseColor(Application app, string baseColor)
        {
            return ChangeTheme(app, baseColor + "." + (DetectTheme(app)?.ColorScheme ?? Accents.Keys.First()));
        }

        public Theme ChangeThemeColorScheme(Application app, string colorScheme)
        {
            return ChangeTheme(app, (DetectTheme(app)?.BaseColorScheme ?? BaseColorLight) + "." + colorScheme);
        }
    }
}
