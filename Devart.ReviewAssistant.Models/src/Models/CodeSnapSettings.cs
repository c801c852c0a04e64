namespace Devart.ReviewAssistant.Models
{
	/// <summary>
	/// Markers of the CodeSnap text: the version tag in the first field and the end of a pair list.
	/// </summary>
	internal static class CodeSnapSettings
	{
		public const string Version = "V41";
		public const string Separator = "S";
	}
}
