/*
 * One-way converter from a boolean to configurable content. TrueContent and FalseContent default
 * to resource strings. Any value that is not a bool, including null, yields NullContent, which is
 * an empty string by default.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Quadelio.MawWalkerApp.ViewModel;

public class BoolToContentConverter : IValueConverter {
	/// <summary>
	/// These are only defaults; XAML can replace each one by setting the matching property on the
	/// converter.
	/// </summary>
	public BoolToContentConverter() {
		TrueContent = a.Resources.TrueContent();
		FalseContent = a.Resources.FalseContent();
		NullContent = string.Empty;
	}

	public object TrueContent { get; set; }

	public object FalseContent { get; set; }

	public object NullContent { get; set; }

	public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
		bool? boolValue;
		// A boxed bool matches the first case; null or any other type returns NullContent straight
		// away, so the switch below only ever sees true or false.
		switch (value) {
			case bool result:
				boolValue = result;
				break;
			default:
				return NullContent;
		}

		return boolValue switch {
			false => FalseContent,
			true => TrueContent,
			_ => string.Empty
		};
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
		return null;
	}
}
