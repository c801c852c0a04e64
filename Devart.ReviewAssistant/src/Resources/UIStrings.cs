namespace Devart.ReviewAssistant.View
{
	/// <summary>
	/// Texts of the views and converters.
	/// </summary>
	public static class UIStrings
	{
		public const string AllProjects = "All projects";
		public const string CommentTypeAndStatusNotDefined = "The comment type and status are not defined.";
		public const string InvalidValue = "The value is not valid.";
		public const string MyProjectsOnly = "My projects only";
	}
}
