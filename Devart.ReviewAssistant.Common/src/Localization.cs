namespace Devart.ReviewAssistant.Common
{
	/// <summary>
	/// Texts of this assembly's messages and labels.
	/// </summary>
	internal static class Localization
	{
		/// <summary>
		/// None of these texts has a placeholder, so each is shown exactly as written.
		/// </summary>
		public const string ParserError_MissingCommandName = "The link does not name a command.";
		public const string ParserError_InvalidSchema = "The link does not start with the review link scheme.";
		public const string PrefixShelveset = "Shelveset: ";
		public const string PrefixBase = "Base of shelveset: ";
		public const string Error_CapacityLowerZero = "Capacity must not be less than zero.";
	}
}
