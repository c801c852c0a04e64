namespace Devart.ReviewAssistant
{
  /// <summary>
  /// Texts of the package's status bar, messages, tool windows and diff viewer.
  /// </summary>
  internal static class Strings
  {
    public const string BoardWindowCaption = "Code Review Board";
    public const string CanNotCreateWindow = "The tool window cannot be created.";
    public const string Common_MessageBoxText = "Review Assistant";
    public const string OptionsWindowCaption = "Review Assistant Options";
    public const string Panel_ConflictWithRemote = "{0}: changes made elsewhere were received.";
    public const string Panel_LastOperationError = "Review Assistant";
    public const string ReportsWindowCaption = "Review Assistant Reports";
    public const string VsDocumentsDiffViewerTooltip = "{0} vs. {1}";

    /// <summary>
    /// The name of the package's workspace, which is also the name of its options file.
    /// </summary>
    public const string VsWorkspaceObjectName = "ReviewAssistant";
  }
}
