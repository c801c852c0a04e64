using System.Windows.Controls;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// A button that looks like a link, such as a participant list's "add" link.
    /// </summary>
    public class LinkButton : Button
    {
    }
}
