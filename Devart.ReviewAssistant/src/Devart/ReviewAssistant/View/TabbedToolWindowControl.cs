using System;
using System.Windows.Controls;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// A tool window whose content is a tab control, one page control per tab.
    /// </summary>
    public abstract class TabbedToolWindowControl : ToolWindowControl
    {
        /// <summary>
        /// Selects the tab whose page is a control of the type.
        /// </summary>
        public void ActivateTab(Type tabPageControlType)
        {
            var tabControl = Content as TabControl;
            if (tabControl == null)
                return;
            foreach (TabItem item in tabControl.Items)
            {
                if (item.Content != null && item.Content.GetType() == tabPageControlType)
                {
                    item.IsSelected = true;
                    return;
                }
            }
        }
    }
}
