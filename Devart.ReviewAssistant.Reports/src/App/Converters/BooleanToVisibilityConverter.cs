/*
 * Turns a bound value into WPF visibility for one-way bindings; null or "true" shows the element,
 * and "false" hides it but keeps its layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace App.Converters {
	sealed class BooleanToVisibilityConverter : IValueConverter {

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			bool isVisible = true;
			bool boolValue = true;
			// Null skips parsing and stays visible, while text that doesn't parse, such as "yes",
			// returns null instead of a Visibility.
			if (value != null && !Boolean.TryParse(value.ToString(), out boolValue))
				return null;
			else 
				isVisible = boolValue;
			if(isVisible)
				return Visibility.Visible;
			return Visibility.Hidden; 
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
