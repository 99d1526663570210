/*
 * Builds the lists a settings view binds to from ControlzEx's ThemeManager: one ColorItem per
 * accent colour scheme and one ThemeItem per base theme. Each item's command calls the virtual
 * OnAccentChanged with the item's own Name. ColorItem routes that to ThemeService.ChangeAccent,
 * and ThemeItem overrides it to call ThemeService.ChangeAppTheme. ThemeCatalog also formats a
 * version string from the assembly and runtime versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media;
using ControlzEx.Theming;
using Microsoft.Xaml.Behaviors.Core;

namespace AdbControl;

public class ColorItem {
	public ColorItem() {
		// The parameterless handler reads Name when the command runs, not when it is built, so a
		// Name set later by an object initializer is used.
		ChangeAccentCommand = new ActionCommand(new Action(OnAccentChanged));
	}

	public string Name { get; set; }

	public Brush ColorBrush { get; set; }

	public ICommand ChangeAccentCommand { get; }

	protected virtual void OnAccentChanged(string name) {
		ThemeService.ChangeAccent(name);
	}

	private void OnAccentChanged() {
		OnAccentChanged(Name);
	}
}

public class ThemeItem : ColorItem {
	public Brush BorderColorBrush { get; set; }

	protected override void OnAccentChanged(string name) {
		ThemeService.ChangeAppTheme(name);
	}
}

public class ThemeCatalog {
	/// <summary>
	/// Recomputed on every read from the assembly version, the runtime version and the dependency
	/// text.
	/// </summary>
	public static string Version =>
		string.Format(a.Resources.VersionFormat(), Assembly.GetExecutingAssembly().GetName().Version) +
		string.Format(a.Resources.RuntimeVersionFormat(), Environment.Version) +
		a.Resources.RuntimeHeader() + Diagnostics2.DotnetDependencies();

	/// <summary>
	///     配置主題色集合對象。
	/// </summary>
	public List<ColorItem> AppColors {
		// Groups every registered theme by colour scheme, sorts the groups by name, and uses the
		// first theme's showcase brush as the swatch.
		get;
		set;
	} = ThemeManager.Current.Themes.GroupBy(x => x.ColorScheme).OrderBy(x => x.Key)
		.Select(x => new ColorItem {
			Name = x.Key,
			ColorBrush = x.First().ShowcaseBrush
		}).ToList();

	/// <summary>
	///     配置主題集合對象。
	/// </summary>
	public List<ThemeItem> AppThemes {
		// One item per base scheme in ThemeManager's own order, unsorted, with brushes from the
		// first theme in each group; a missing or non-brush resource gives a null brush.
		get;
		set;
	} = ThemeManager.Current.Themes.GroupBy(x => x.BaseColorScheme).Select(x => x.First()).Select(x =>
		new ThemeItem {
			Name = x.BaseColorScheme,
			BorderColorBrush = x.Resources["MahApps.Brushes.ThemeForeground"] as Brush,
			ColorBrush = x.Resources["MahApps.Brushes.ThemeBackground"] as Brush
		}).ToList();
}
