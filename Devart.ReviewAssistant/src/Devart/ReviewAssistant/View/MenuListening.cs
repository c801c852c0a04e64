using System.Windows;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// A mark on an element that takes part in menu listening; a drop-down link passes it on to
    /// the menu it opens.
    /// </summary>
    public static class MenuListening
    {
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.RegisterAttached(
            "IsActive", typeof(bool), typeof(MenuListening), new PropertyMetadata(false));

        public static bool GetIsActive(DependencyObject element)
        {
            return (bool)element.GetValue(IsActiveProperty);
        }

        public static void SetIsActive(DependencyObject element, bool value)
        {
            element.SetValue(IsActiveProperty, value);
        }
    }
}
