/*
 * Fixed English texts of the review repository view, held as constants, so their values are
 * compiled into the code that uses them.
 */
namespace Devart.ReviewAssistant.Properties
{
	/// <summary>
	/// Texts of the review repository view.
	/// </summary>
	public static class AppResources
	{
		public const string DefaultListSeparator = ", ";
		public const string Repository = "Repository";
		public const string ReviewAddRevisionsDialogTitle = "Add Revisions";
		public const string ReviewChooseRevisionsDialogTitle = "Choose Revisions";
		public const string ReviewFilesHideReadFiles = "Hide read files";
		public const string ReviewFilesShowReadFiles = "Show read files";
		/// <summary>
		/// The singular count has its own text, while the next template takes the count as {0}; for
		/// example, 3 gives "3 unread files".
		/// </summary>
		public const string ReviewListFile = "1 unread file";
		public const string ReviewListUnreadFilesTemplate = "{0} unread files";
		public const string ReviewRepositoryChangeset = "Changeset";
		public const string ReviewshelvesetChangelist = "Shelveset";
	}
}
