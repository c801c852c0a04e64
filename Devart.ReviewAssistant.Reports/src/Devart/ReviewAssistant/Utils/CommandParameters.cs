namespace Devart.ReviewAssistant.Utils
{
	/// <summary>
	/// Texts of the grid's filter lists.
	/// </summary>
	public static class CommandParameters
	{
		/// <summary>
		/// The entry that selects every value.
		/// </summary>
		public const string AllLabel = "(All)";
	}
}
