/*
 * Converts a double to a GridLength for bindings: a non-negative value becomes a pixel length and
 * a negative one becomes Auto. Back-conversion gives -1 for Auto and Value otherwise; values of
 * any other type pass through unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Devart.ReviewAssistant.View
{
	public sealed class DoubleToGridLengthConverter : IValueConverter
	{
		public DoubleToGridLengthConverter()
		{
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is double)
			{
				return ((double)value) >= 0 ? new GridLength((double)value) : GridLength.Auto;
			}
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is GridLength)
			{
				var length = (GridLength)value;
				if (length.IsAuto)
				{
					return -1d;
				}

				return length.Value;
			}
			return value;
		}
	}
}
