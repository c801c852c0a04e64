namespace Devart.ReviewAssistant
{
	/// <summary>
	/// Texts of this assembly's messages and labels, looked up by their keys.
	/// </summary>
	internal static class StringLoaderStub
	{
		public static string GetString(string key)
		{
			switch (key)
			{
				case "ObjectIsNotInRepository":
					return "The object is not in a repository.";
				case "WorkingCopy":
					return "Working copy";
				case "Revision":
					return "Revision ";
				default:
					return key;
			}
		}
	}
}
