namespace Devart.ReviewAssistant
{
  /// <summary>
  /// Marker types of the comment highlight: each is the name of the marker format definition
  /// (NormalCommentFormat, FixedCommentFormat, ReviewDefectMarkerFormat) that draws it.
  /// </summary>
  internal static class Style
  {
    public const string commentBorder = "MarkerFormatDefinition/ReviewAssistantNormalComment";
    public const string resolvedCommentBorder = "MarkerFormatDefinition/ReviewAssistantFixedComment";
    public const string defectCommentBorder = "MarkerFormatDefinition/ReviewAssistantDefectComment";
  }
}
