/*
 * Exports two editor marker format definitions, for normal and fixed review comments. Each is
 * drawn as a border in its ReviewMarkerTag color over a white background. A tag's marker type must
 * equal the exported Name to use that format.
 */
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;
using System.ComponentModel.Composition;
using System.Windows.Media;

[Export(typeof(EditorFormatDefinition))]
[Name("MarkerFormatDefinition/ReviewAssistantNormalComment")]
[UserVisible(true)] //this should be visible to the end user
internal sealed class NormalCommentFormat : MarkerFormatDefinition
{
  public NormalCommentFormat()
  {
    Brush borderBrush = new SolidColorBrush(ReviewMarkerTag.normalCommentColor);

    // The pen width of 3 is measured in device-independent units.
    this.Border = new Pen(borderBrush, 3);
    this.BackgroundBrush = Brushes.White;
  }
}

[Export(typeof(EditorFormatDefinition))]
[Name("MarkerFormatDefinition/ReviewAssistantFixedComment")]
[UserVisible(true)] //this should be visible to the end user
internal sealed class FixedCommentFormat : MarkerFormatDefinition
{
  public FixedCommentFormat()
  {
    Brush borderBrush = new SolidColorBrush(ReviewMarkerTag.fixedCommentColor);

    this.Border = new Pen(borderBrush, 3);
    this.BackgroundBrush = Brushes.White;
    // This display name is the label shown for the format in the user-visible list.
    this.DisplayName = "Review Assistant Fixed Comment";
  }
}
