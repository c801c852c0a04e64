/*
 * One-way value converter that displays a value through its ToString, passes null through
 * unchanged and refuses to convert back.
 */
using System;
using System.Globalization;

using System.Windows.Data;

namespace Devart.ReviewAssistant.View
{
	public sealed class ToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return null;
			}

			return value.ToString();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
