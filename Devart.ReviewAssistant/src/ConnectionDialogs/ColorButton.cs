/*
 * A Button with a Color dependency property that defaults to black, so a style or binding can set
 * the color the button shows.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ConnectionDialogs
{
    internal sealed class ColorButton : Button
    {
        public static readonly DependencyProperty ColorProperty
            = DependencyProperty.Register("Color", typeof(Color), typeof(ColorButton), new UIPropertyMetadata(Colors.Black));

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
    }
}
