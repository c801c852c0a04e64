// Stand-in for the table of hidden strings: the texts are hidden from readers of this code, so
// the stand-in decodes nothing and returns each key itself as its text.
using System.Globalization;

internal static class ResourceStrings
{
	public static string ie(int key)
	{
		return key.ToString(CultureInfo.InvariantCulture);
	}
}

namespace Devart.ReviewAssistant.Resources
{
	/// <summary>
	/// Stand-in for the lookup of hidden strings by number: it returns the number itself as text.
	/// </summary>
	internal static class Localizer
	{
		public static string GetString(int key)
		{
			return key.ToString(CultureInfo.InvariantCulture);
		}
	}
}
