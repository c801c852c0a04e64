using System;
using System.Windows;
using System.Windows.Controls;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// The items panel of the comment list.
    /// </summary>
    public class SmoothPanel : StackPanel
    {
        /// <summary>
        /// Brings the item at the index into view, then hands its control to the action.
        /// </summary>
        public void ScrollIntoView(int index, Action<Control> onShown)
        {
            if (index < 0 || index >= InternalChildren.Count)
                return;
            var element = (FrameworkElement)InternalChildren[index];
            element.BringIntoView();
            Control control = element as Control ?? PanelLocator.FindChild<Control>(element);
            if (control != null)
                onShown(control);
        }
    }
}
