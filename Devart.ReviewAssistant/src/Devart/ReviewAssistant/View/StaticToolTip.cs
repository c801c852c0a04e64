/*
 * Shows a panel styled like a tooltip that stays in place. Setting ToolTipContent replaces Content
 * with a one-pixel border in the system info colours, holding the new element.
 */
using System.Windows;
using System.Windows.Controls;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// A tooltip-like panel that stays in place: it shows its ToolTipContent in a border.
    /// </summary>
    public class StaticToolTip : ContentControl
    {
        public static readonly DependencyProperty ToolTipContentProperty = DependencyProperty.Register(
            "ToolTipContent", typeof(UIElement), typeof(StaticToolTip), new FrameworkPropertyMetadata(null, OnToolTipContentChanged));

        public UIElement ToolTipContent
        {
            get { return (UIElement)GetValue(ToolTipContentProperty); }
            set { SetValue(ToolTipContentProperty, value); }
        }

        /// <summary>
        /// Each change builds a fresh Border. Setting ToolTipContent back to null still leaves an
        /// empty bordered box as Content, not nothing.
        /// </summary>
        private static void OnToolTipContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((StaticToolTip)d).Content = new Border
            {
                BorderThickness = new Thickness(1),
                BorderBrush = SystemColors.InfoTextBrush,
                Background = SystemColors.InfoBrush,
                Padding = new Thickness(4, 2, 4, 2),
                Child = (UIElement)e.NewValue
            };
        }
    }
}
