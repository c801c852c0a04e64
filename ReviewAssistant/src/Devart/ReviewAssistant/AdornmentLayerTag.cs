namespace Devart.ReviewAssistant
{
  /// <summary>
  /// Names of the editor adornment layers the package draws on.
  /// </summary>
  internal static class AdornmentLayerTag
  {
    /// <summary>
    /// The layer of the comment markers, defined by MarkersFactory.
    /// </summary>
    public const string Comments = "ReviewAssistantComments";
  }
}
