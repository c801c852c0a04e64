/*
 * Turns a boolean binding value into Visible or Collapsed. Conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Devart.Common;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// This class is intended for binding boolean value to enum value of visibility enumeration.
    /// </summary>
    public sealed class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isVisible = true;
            // The value is parsed from its text, so both a bool and the strings "true" or "false"
            // work. Any other text returns null instead of a Visibility.
            if (!bool.TryParse(value.ToString(), out isVisible))
            {
                return null;
            }
            return isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
