/*
 * English texts of the board's messages, captions and prompts, as string constants. Most are whole
 * sentences. Some are templates whose {0} and {1} slots take composite-format arguments. A few are
 * fragments, such as a suffix, a lower-case clause or a leading-space phrase, that only make sense
 * joined with other text.
 */
namespace Devart.ReviewAssistant.Resources
{
	/// <summary>
	/// Texts of the board's messages, captions and prompts.
	/// </summary>
	public static class Strings
	{
		public const string AddingANewCommentWillChangeTheStateOfTheReviewToInProcess = "Adding a new comment will change the state of the review to In Process.";
		public const string AllProjects = "All projects";
		public const string ApplyChanges = "Apply changes?";
		public const string CancelChangesQuestion = "Cancel the changes?";
		public const string ChangeAdd = "Added";
		public const string ChangeDelete = "Deleted";
		public const string ChangeEdit = "Modified";
		public const string ChooseRevisionDialog_Loaded_NoRepository = "No repository is selected.";
		public const string CodeCompare = "Code Compare";
		public const string CodeCompareNotInstalled = "Code Compare is not installed. Install it to compare the revisions.";
		/// <summary>
		/// Asks how to open the revisions when Code Compare is not integrated; the three texts that
		/// follow read as the answers to this prompt: compare standalone, open the working copy, or
		/// cancel.
		/// </summary>
		public const string CodeCompareNotIntegrated = "Code Compare is not integrated into the IDE. How do you want to open the revisions?";
		public const string CodeCompareOpenStandalone = "Compare them in Code Compare";
		public const string CodeCompareOpenWorkingCopy = "Open the working copy";
		public const string CodeCompareCancel = "Cancel";
		public const string CommentDeleteConfirmation = "Delete the comment?";
		public const string CommentEmptyAssignee = "The comment has no assignee.";
		public const string CommentEmptyDescription = "The comment has no text.";
		public const string Create = "Create";
		/// <summary>
		/// {0} takes the one project the license allows; for example, a project named Core gives
		/// "The current license allows one project only: Core."
		/// </summary>
		public const string CurrentLicenseAllowsOneProject = "The current license allows one project only: {0}.";
		public const string FileCanBeRemovedEarly = "The file can be removed in an earlier revision.";
		public const string FileCanBeRemovedNowOrEarly = "The file can be removed in this or an earlier revision.";
		public const string FileCanNotBeOpened = "The file cannot be opened.";
		public const string FolderPathNotExist = "The folder does not exist";
		public const string GetFileRevisionsError = "Cannot get the revisions of the file.";
		public const string LinkCanNotBeRecognized = "The link cannot be recognized.";
		public const string MatchingChangesFailed = "Matching the changes failed.";
		/// <summary>
		/// Ends in a colon and a space, so a modification date can be appended directly.
		/// </summary>
		public const string ModifiedDateToolTip = "Modified: ";
		/// <summary>
		/// The slot follows "revisions" with no space, so its text must bring its own leading
		/// space; WithinRange does, giving "No matching revisions within the range."
		/// </summary>
		public const string NoMatchingRevisions = "No matching revisions{0}.";
		/// <summary>
		/// The singular form is kept apart from RepliesFilterNameFormat, whose {0} takes the count;
		/// for example, 4 gives "4 replies".
		/// </summary>
		public const string OneReplyFilterName = "1 reply";
		public const string OpenDocumentError = "Cannot open the document {0}.";
		public const string OperateWithItemErrorMessageFormat = "An error occurred while working with the item.";
		public const string RepliesFilterNameFormat = "{0} replies";
		public const string RepositoryCloningFailed = "Cloning the repository failed.";
		public const string ReviewAddFilesDialogTitle = "Add Files";
		/// <summary>
		/// Written in lower case and without a full stop, so it reads as a clause inside a longer
		/// message rather than on its own.
		/// </summary>
		public const string ReviewCreatedBeforeFileCommitted = "the review was created before the file was committed";
		public const string ReviewDefectWillBeFixed = "The defect will be fixed.";
		public const string ReviewEmptyTitle = "The review has no title.";
		/// <summary>
		/// Two slots: {0} is the revision and {1} the revisions its changes were matched against.
		/// </summary>
		public const string ReviewMatchingChangesFailed = "The changes of revision {0} do not match the revisions {1}.";
		public const string ReviewNoAuthor = "The review has no author.";
		public const string ReviewNoModerator = "The review has no moderator.";
		public const string ReviewNoReviewer = "The review has no reviewer.";
		public const string ReviewNoReviewers = "The review has no reviewers.";
		public const string ReviewNoWatcher = "The review has no watchers.";
		public const string ReviewRemoveWarning = "Delete the review?";
		public const string ReviewShowChangesQueryText = "Show the changes to the other participants?";
		public const string ReviewStatusAuthoredByMe = "Authored by me";
		public const string ReviewStatusFinishedByMe = "Finished by me";
		public const string ReviewStatusModeratedByMe = "Moderated by me";
		public const string ReviewStatusNeedtoClose = "Need to close";
		public const string ReviewStatusRequested = "Requested";
		public const string ReviewStatusReviewedByMe = "Reviewed by me";
		public const string ReviewStatusReworkNeeded = "Rework needed";
		public const string ReviewUriHandlerConnectionFailed = "Cannot connect to the server {0}.";
		public const string ReviewUriHandlerFailedOpenReview = "Cannot open the review.";
		public const string ReviewUriHandlerProjectNotSpecified = "The link names no project.";
		public const string ReviewUriHandlerResourceNotFound = "The review or comment was not found.";
		public const string ReviewViewChangedReviewMessageFormat = "The review has unsaved changes.";
		/// <summary>
		/// The Yes and No buttons lead to different outcomes here: Yes accepts the review and No
		/// closes it.
		/// </summary>
		public const string ReviewViewModelCloseOrAccept = "Some comments are still open. Accept the review (Yes) or close it (No)?";
		public const string ReviewViewTabReviewersTitle = "Reviewers";
		public const string ReviewViewTabReviewersWithoutReviewersTitle = "No reviewers";
		/// <summary>
		/// A bare plural suffix, not a sentence: appended to a singular word it forms the plural,
		/// so revision becomes revisions.
		/// </summary>
		public const string RevisionFormatPlural = "s";
		public const string ScrollGridToSelectedWhenOpenWindowError = "Cannot scroll the list to the selected item.";
		public const string SelectProject = "Select a project";
		public const string SelectedRevision = "Selected revision";
		/// <summary>
		/// The Specified variant adds a second slot; for example, 2 and 5 give "Selected revisions:
		/// 2 of 5".
		/// </summary>
		public const string SelectedRevisionsTemplate = "Selected revisions: {0}";
		public const string SelectedRevisionsTemplateSpecified = "Selected revisions: {0} of {1}";
		public const string Shelveset = "Shelveset";
		public const string TheActionManagerInstanceIsNotInitialized = "The action manager is not initialized.";
		public const string TheReviewOrCommentHasNotBeenSavedYetSaveChangesBeforeAddingANewComment = "The review or comment has not been saved yet. Save the changes before adding a new comment.";
		public const string ThirdPartyError = "The third-party diff tool is not set.";
		public const string UnableToCreateAction = "Unable to create the action.";
		public const string UpdateRepositoryError = "Cannot update the repository.";
		public const string WithinRange = " within the range";
		/// <summary>
		/// {0} names the item whose working folder is not set.
		/// </summary>
		public const string WorkingDirectoryIsEmpty = "The working folder of {0} is not set.";
		public const string YouCantAddCommentsToReviewWhichIsNotAssignedToYou = "You cannot add comments to a review that is not assigned to you.";
		public const string YouCantAddCommentsToThisProject = "You cannot add comments to this project.";
		public const string YouCantWriteCommentsUnderAnonymousAccount = "You cannot write comments under an anonymous account.";
	}
}
