/*
 * Hosts the options view as a tool window, passing the base its caption, id 1 and this class's
 * GUID string; InitializeControl builds a new OptionsControl.
 */
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace Devart.ReviewAssistant
{
    [Guid("5c0a8096-0216-4116-858a-17792a4fdd92")]
    public class OptionsToolWindow : ReviewAssistantToolWindow
    {
        public OptionsToolWindow()
            : base(Strings.OptionsWindowCaption, 1, typeof(OptionsToolWindow).GUID.ToString(), null)
        {
        }

        protected override Control InitializeControl()
        {
            return new View.OptionsControl();
        }
    }
}
