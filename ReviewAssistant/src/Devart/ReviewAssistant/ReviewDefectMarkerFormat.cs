namespace Devart.ReviewAssistant
{
  using System.ComponentModel.Composition;
  using System.Windows.Media;
  using Microsoft.VisualStudio.Text.Classification;
  using Microsoft.VisualStudio.Utilities;

  /// <summary>
  /// Comment marker style
  /// </summary>
  [Export(typeof(EditorFormatDefinition))]
  [UserVisible(true)]
  [Name("MarkerFormatDefinition/ReviewAssistantDefectComment")]
  internal sealed class ReviewDefectMarkerFormat : MarkerFormatDefinition
  {
    /// <summary>
    /// Initializes a new instance of the ReviewDefectMarkerFormat class.
    /// </summary>
    public ReviewDefectMarkerFormat()
      : base()
    {
      // The defaults are a 3-unit accent-coloured border on white. UserVisible lets users override
      // them in Fonts and Colors.
      var brush = new SolidColorBrush(ReviewMarkerTag.accentColor);
      this.Border = new Pen(brush, 3);
      this.BackgroundBrush = Brushes.White;
    }
  }
}
