// Stand-in for the table of hidden strings: the texts are hidden from readers of this code, so
// the stand-in decodes nothing and returns each key itself as its text.
using System.Globalization;

internal static class f
{
	public static string cc(int key)
	{
		return key.ToString(CultureInfo.InvariantCulture);
	}
}
