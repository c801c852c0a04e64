/*
 * Maps a bool to a font weight for bindings. True gives Bold; otherwise the converter parameter
 * chooses between SemiBold and Normal. Only one-way conversion is supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Devart.ReviewAssistant.View
{
    public class BoolToFontWeightConverter : IValueConverter
    {
        protected virtual bool IsInverse
        {
            get
            {
                return false;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // XOR with IsInverse: when a subclass returns true there, a false value is the one
            // that becomes Bold.
            if ((bool)value ^ this.IsInverse)
                return FontWeights.Bold;

            bool boldIfFalse = false;
            if (parameter != null)
            {
                if (parameter is bool)
                    boldIfFalse = (bool)parameter;
                // The parameter's text is parsed whatever its type, so "True" gives SemiBold, and
                // a non-boolean string makes bool.Parse throw.
                boldIfFalse = bool.Parse(parameter.ToString());
            }
            return boldIfFalse ? FontWeights.SemiBold : FontWeights.Normal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
