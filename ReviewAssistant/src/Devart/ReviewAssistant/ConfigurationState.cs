namespace Devart.ReviewAssistant
{
  /// <summary>
  /// Names the package looks up in the IDE's settings: the Fonts and Colors items of the comment
  /// markers and of the editor's plain text, and the stack frame of a command status re-check.
  /// </summary>
  internal static class ConfigurationState
  {
    /// <summary>
    /// Text found in the stack trace while the IDE re-checks command status.
    /// </summary>
    public const string ReCheckStatusLine = "ReCheckStatus";

    public const string MarkerTypeComment = Style.commentBorder;
    public const string MarkerTypeCommentMark = Style.defectCommentBorder;

    /// <summary>
    /// The Fonts and Colors item whose background is the editor's background.
    /// </summary>
    public const string GeneralDisplayItem = "Plain Text";
    public const string GeneralDisplayItems = "FontsAndColorsItems";
    public const string FontsAndColorsDialogCategory = "FontsAndColors";
    public const string TextEditorCategory = "TextEditor";
  }
}
