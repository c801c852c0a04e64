/*
 * Turns a bound color value into a WPF SolidColorBrush in HSL space, scaling hue, saturation and
 * luminosity by optional factors passed as the converter parameter. Conversion only goes one way.
 */
using System;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using System.Windows.Data;
using System.Windows.Media;

namespace Devart.ReviewAssistant.View
{
    public sealed class ColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            float[] factors = new float[0];
            string arg = parameter as string;
            if(arg != null)
                factors = Array.ConvertAll(arg.Split(','), spec => float.Parse(spec, System.Globalization.CultureInfo.InvariantCulture));

            HslColor hslColor = ColorHelper.GetHslColor(value);
            // Missing factors leave their components unchanged. "0.8" scales only the hue, and a
            // null parameter returns the color as it came in.
            if(factors.Length > 0)
                hslColor.Hue *= factors[0];
            if(factors.Length > 1)
                hslColor.Saturation *= factors[1];
            if(factors.Length > 2)
                hslColor.Luminosity *= factors[2];
            
            System.Drawing.Color color = hslColor.ToColor();
            // The System.Drawing color from HslColor is copied channel by channel, alpha included,
            // into a WPF color.
            return new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
