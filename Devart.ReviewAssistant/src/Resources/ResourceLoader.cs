namespace Devart.ReviewAssistant
{
	/// <summary>
	/// Texts shared by the dialogs.
	/// </summary>
	public static class ResourceLoader
	{
		public const string CaptionNo = "No";
		public const string CaptionYes = "Yes";
		public const string ErrorUnhandledError = "An unexpected error occurred.";
	}
}
