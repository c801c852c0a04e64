namespace Devart.ReviewAssistant.Models
{
	/// <summary>
	/// Texts of the models' error messages, looked up by their names.
	/// </summary>
	internal static class SR
	{
		public const string ObjectRelationNotResolved = "ObjectRelationNotResolved";

		public static string GetString(string name)
		{
			switch (name)
			{
				case ObjectRelationNotResolved:
					return "The related object is not resolved.";
				default:
					return name;
			}
		}
	}
}
