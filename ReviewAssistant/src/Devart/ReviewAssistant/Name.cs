namespace Devart.ReviewAssistant
{
  /// <summary>
  /// Parameter and operation names that MarkersManager puts in its exceptions and error reports.
  /// </summary>
  internal static class Name
  {
    public const string serviceProvider = "serviceProvider";
    public const string view = "view";
    public const string comment = "comment";
    public const string updateGlyphsMethod = "UpdateGlyphs";
    public const string textBufferChangedMethod = "OnTextBufferChanged";
    public const string onTextViewClosedMethod = "OnClosed";
  }
}
