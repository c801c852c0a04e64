using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Devart.ReviewAssistant.View
{
    public static class HyperlinkHelper
    {
        /// <summary>
        /// A hyperlink keeps the enabled state it had when its text block was disabled; this makes
        /// the links of the text block take it again whenever the text block's state changes.
        /// </summary>
        public static void FixHyperlinkEnabling(TextBlock textBlock)
        {
            textBlock.IsEnabledChanged += (sender, e) =>
            {
                foreach (Hyperlink hyperlink in textBlock.Inlines.OfType<Hyperlink>())
                {
                    hyperlink.CoerceValue(ContentElement.IsEnabledProperty);
                }
            };
        }
    }
}
