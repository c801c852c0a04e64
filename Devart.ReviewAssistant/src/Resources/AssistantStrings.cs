namespace Devart.ReviewAssistant.Resources
{
	/// <summary>
	/// Texts of the messages of the file actions.
	/// </summary>
	public static class AssistantStrings
	{
		public const string DependedRepositoryNotSpecified = "The repository of the file is not set.";
		public const string ImpossibleShowFileInFolderOperation = "The file cannot be shown in its folder.";
		public const string InvalidFileItemsArgument = "The files are not valid.";
	}
}
