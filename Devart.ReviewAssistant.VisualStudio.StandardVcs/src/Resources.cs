namespace Devart.ReviewAssistant.TeamFoundation
{
	/// <summary>
	/// Texts of the check-in policy and of the TFS project import.
	/// </summary>
	internal static class Resources
	{
		public const string PolicyDescription = "Requires a completed code review of the checked-in changes.";
		public const string PolicyInstallationInstructions = "Install Review Assistant on this computer.";
		public const string PolicyType = "Code must be reviewed (Review Assistant)";
		public const string PolicyTypeDescription = "The changes must pass a code review in Review Assistant before they are checked in.";
		public const string FailureMessageCodeReviewCompleted = "The code review of these changes is not completed yet.";
		public const string FailureMessageReviewRequired = "These changes need a code review. Double-click to request one.";
		public const string FailureMessageReviewBlocked = "These changes need a code review, but no Review Assistant project has a TFS repository that maps them.";
		public const string FailureMessageAlreadyActivated = "A review of these changes has already been requested.";
		public const string FailureMessageVisualStudioInitialisationRequired = "Review Assistant is not loaded or not connected to its server.";
		public const string MessageLocalWorkingFolderNotFound = "No repository with a local working folder maps these changes.";
		public const string MessageNoActionAvailable = "A review cannot be requested for these changes.";
		public const string ResultTroublehootingLink = "https://docs.example/review-assistant/check-in-policy";
		public const string Tfs_SelectProjects = "Select Team Projects";
		public const string Tfs_Select = "Select";
		public const string Tfs_Error = "Team Foundation Server error";
		public const string Tfs_ProjectsLocked = "These projects are read-only under the current license, so the import is not saved for them: {0}.";
	}

	/// <summary>
	/// Texts of the TFS connection's errors.
	/// </summary>
	internal static class CommonStrings
	{
		// {0} is the error, {1} the collection address.
		public const string FailedToAuthenticateWithServer = "Failed to authenticate with the server {1}: {0}";
		public const string UseLongFormLogin = " Try the long form of the login (DOMAIN\\user) instead of ";
	}

	internal static class Errors
	{
		public const string CannotObtainChangesWithoutParemeters = "No revisions are given to get the changes of.";
	}

	internal static class AssemblyResources
	{
		public const string ServicesMustBeInitializedException = "The service provider is not set.";
	}

	internal static class Constants
	{
		/// <summary>
		/// The check-in policy loads the add-in's package by this id, so it is the package's GUID
		/// (ReviewAssistantPackage in ReviewAssistant).
		/// </summary>
		public const string ToolWindowGuid = "2612f0cc-a116-412b-bcb5-73a27d9ecb59";

		/// <summary>
		/// The context that asks ITfsRevisionProvider for the changesets selected in the History window.
		/// </summary>
		public const string ContextVersionControlHistoryWindow = "VersionControlHistoryWindow";

		/// <summary>
		/// The scheme of TFS work item links (vstfs:///WorkItemTracking/WorkItem/1).
		/// </summary>
		public const string UriWorkItem = "vstfs";
	}
}

namespace Devart.ReviewAssistant.Resources.Constants
{
	internal static class TfsConstants
	{
		public const string NotSupported = "The Team Foundation Server client is not installed.";

		/// <summary>
		/// The local version of a file that is added in the workspace but not checked in.
		/// </summary>
		public const string LocalWorkspaceRevision = "0";

		public const string ServerNotRecognizedString = "The server is not recognized as a Team Foundation Server.";

		/// <summary>
		/// The root of the server's paths: a history query for a range of changesets spans all of it.
		/// </summary>
		public const string FakeServerLocation = "$/";
	}
}
