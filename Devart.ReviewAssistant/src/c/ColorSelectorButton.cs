/*
 * WPF button that adds a Color dependency property, black by default, so the color can be bound or
 * styled; it has no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace c
{
  internal sealed class ColorSelectorButton : Button
  {
    public ColorSelectorButton()
    {
    }

    public static readonly DependencyProperty ColorProperty
      = DependencyProperty.Register("Color",
      typeof(Color),
      typeof(ColorSelectorButton),
      new UIPropertyMetadata(Colors.Black));

    public Color Color
    {
      get { return (Color)GetValue(ColorProperty); }
      set { SetValue(ColorProperty, value); }
    }
  }
}
