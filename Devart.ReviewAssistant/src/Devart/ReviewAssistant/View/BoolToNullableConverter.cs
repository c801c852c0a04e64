/*
 * Converts between bool and bool? for bindings to nullable properties. Each direction rejects any
 * target type other than the matching bool type or object.
 */
using System;
using System.Globalization;
using Devart.Common;
using System.Windows.Data;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// This class is intended for binding bool value to nullable-bool properties which exists in DevExpress components.
    /// </summary>
    public sealed class BoolToNullableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(bool?) && targetType != typeof(object))
                throw new InvalidOperationException(@"Cannot convert true or false to other than Nullable<bool> or object");
            // The source value must be a boxed bool; unboxing a null or another type throws.
            return new bool?((bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(bool) && targetType != typeof(object))
                throw new InvalidOperationException(@"Cannot convert from other than Nullable<bool> or object to bool");
            // A null value coming back from the target maps to false, so the three-state value
            // collapses to two.
            return value != null && ((bool?)value).Value;
        }
    }
}
