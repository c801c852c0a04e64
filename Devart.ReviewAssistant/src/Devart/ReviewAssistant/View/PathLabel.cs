using System.Windows.Controls;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// A text block that shows a path; TextRenderingHelper measures with its font.
    /// </summary>
    public class PathLabel : TextBlock
    {
    }
}
