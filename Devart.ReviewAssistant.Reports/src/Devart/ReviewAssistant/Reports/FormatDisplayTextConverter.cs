/*
 * Turns a bound value into display text through a stored format string, in one direction only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Devart.ReviewAssistant.Reports
{
	/// <summary>
	/// Shows a cell value in a format string, e.g. "N2" for 1234.5 gives "1,234.50".
	/// </summary>
	public class FormatDisplayTextConverter : IValueConverter
	{
		/// <summary>
		/// Passed to IFormattable.ToString; the culture comes from each Convert call.
		/// </summary>
		private readonly string format;

		public FormatDisplayTextConverter(string format)
		{
			this.format = format;
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var formattable = value as IFormattable;
			if (formattable != null)
			{
				return formattable.ToString(format, culture);
			}
			// Values that are not IFormattable ignore the format: a string passes through ToString
			// unchanged, and null gives an empty string.
			return value == null ? string.Empty : value.ToString();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Display text is never parsed back, so any two-way binding fails here.
			throw new NotSupportedException();
		}
	}
}
