/*
 * Constant strings only, with no logic. The Action texts are phrases that complete the "an error
 * occurred while {0}" sentences below, the Comment and Message texts are shown to the user, and
 * the two Exception names are parameter names rather than messages. Being const, each value is
 * copied into the code that uses it when that code is compiled.
 */
namespace Devart.ReviewAssistant
{
  /// <summary>
  /// Texts of the add-comment command (the steps it names when it fails, its messages and
  /// prompts) and the parameter names of the command handler's checks.
  /// </summary>
  internal static class Resources
  {
    public const string ActionAddComment = "adding the comment";
    public const string ActionAddCommentToContext = "adding the comment to the review";
    public const string ActionChangeCommentIndent = "setting the comment position";
    public const string ActionCheckFileLocatedInList = "checking the files of the review";
    public const string ActionCheckProjectRootLocated = "checking the working folder of the review";
    public const string ActionGetAvailableItems = "getting the files of the review";
    public const string ActionGetCurrentDocument = "getting the active document";
    public const string ActionNavigateToCaret = "reading the selection";
    public const string ActionProcessProhibitedReview = "choosing the review";
    public const string ActionSetCurrentReview = "showing the comment on the board";
    public const string ActionShowReviewAddingPrompt = "asking which review to use";
    public const string ActionSwitchToProject = "switching to the project";

    public const string CommentActionAllAllow = "The document is not in the review the board shows.";
    /// <summary>
    /// {0} is the review's name. The text says what Yes and No mean, so it suits a Yes/No prompt.
    /// </summary>
    public const string CommentActionAllPromptMessageUseCurrent = "Add the comment to the review \"{0}\" anyway? Choose No to add it to the project instead.";
    /// <summary>
    /// With {0} set to ActionAddComment, this reads "The comment cannot be added: an error occurred
    /// while adding the comment."
    /// </summary>
    public const string CommentActionFail = "The comment cannot be added: an error occurred while {0}.";
    /// <summary>
    /// Takes two items: {0} describes the document, a part that MessageDocumentInfo or
    /// MessageDocumentEmptyInfo fits, and {1} is one of the Action texts.
    /// </summary>
    public const string CommentActionFileFail = "The comment cannot be added to the document ({0}): an error occurred while {1}.";

    public const string MessageActionDenySelectedProject = "You have no access to the project {0}.";
    public const string MessageActiveDocumentOutOfWorkingFolder = "The document is not in the working folder of any project.";
    public const string MessageCommentAnchoringFailed = "The comment cannot be placed: there is no selection in the document.";
    public const string MessageDocumentEmptyInfo = "unknown document";
    public const string MessageDocumentInfo = "{0} file, editor {1}";
    public const string MessageSelectCommentWorkingFolder = "Select the project to add the comment to";
    public const string MessageSelectWorkingFolder = "Add Comment";

    public const string ExceptionActionHandlerNull = "actionHandler";
    public const string ExceptionMenuCommandServiceNull = "mcs";
  }
}
