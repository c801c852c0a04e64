using Devart.Common;
using System.Windows.Media;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// Colour tests that pick the light or dark palette.
    /// </summary>
    public static class ColorHelper
    {
        public static bool IsDarkColor(Brush brush)
        {
            return IsDarkColor(GetColor(brush));
        }

        public static bool IsDarkColor(Color color)
        {
            return GetHslColor(color).Luminosity < 0.5f;
        }

        public static bool IsDarkColor(System.Drawing.Color color)
        {
            return new HslColor(color).Luminosity < 0.5f;
        }

        /// <summary>
        /// A saturated colour whose hue lies between cyan and blue.
        /// </summary>
        public static bool IsBlueColor(System.Drawing.Color color)
        {
            var hsl = new HslColor(color);
            return hsl.Saturation > 0.3f && hsl.Hue >= 0.5f && hsl.Hue <= 0.75f;
        }

        /// <summary>
        /// The colour of a solid brush; white for any other brush or none.
        /// </summary>
        public static Color GetColor(Brush brush)
        {
            var solid = brush as SolidColorBrush;
            return solid != null ? solid.Color : Colors.White;
        }

        /// <summary>
        /// Takes a colour, a solid brush or a colour's text.
        /// </summary>
        public static HslColor GetHslColor(object value)
        {
            Color color;
            if (value is Color)
                color = (Color)value;
            else if (value is string)
                color = (Color)System.Windows.Media.ColorConverter.ConvertFromString((string)value);
            else
                color = GetColor(value as Brush);
            return new HslColor(System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B));
        }
    }
}
