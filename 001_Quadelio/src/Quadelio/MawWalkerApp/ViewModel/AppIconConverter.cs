/*
 * One-way binding converter from a package id string to its cached icon, using
 * AdbActions.GetApkIconInCache; non-strings and blank strings give null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using AdbControl;

namespace Quadelio.MawWalkerApp.ViewModel;

public class AppIconConverter : IValueConverter {
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
		return value is not string path || string.IsNullOrWhiteSpace(path) ? null : AdbActions.GetApkIconInCache(path);
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
		return null;
	}
}
