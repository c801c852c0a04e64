using System;
using System.Globalization;
using System.Windows.Data;
using Devart.Common;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// The converter that converts the enum values to their descriptions
    /// </summary>
    public sealed class EnumValueToDescriptionConverter : IValueConverter
    {
        /// <summary>
        /// Initializes a new instance of the EnumValueToDescriptionConverter class.
        /// </summary>
        public EnumValueToDescriptionConverter()
        {
        }

        /// <summary>
        /// Converts the enum value to its description.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>The enum description.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any enum value is accepted; null or a non-enum value throws.
            if (value is Enum)
            {
                return EnumHelper.GetEnumDescription(value as Enum);
            }

            throw new ArgumentException(UIStrings.InvalidValue);
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
