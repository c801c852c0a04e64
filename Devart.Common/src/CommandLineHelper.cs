using System;
using System.Globalization;

namespace Devart.Common
{
	/// <summary>
	/// Quotes the arguments of command-line clients and reads the dates they print.
	/// </summary>
	public static class CommandLineHelper
	{
		/// <summary>
		/// Quotes the parameter when it holds spaces or quotes (or always, with <paramref name="alwaysQuote"/>);
		/// inner quotes and the backslashes before them are escaped.
		/// </summary>
		public static string GetQuotedParam(string param, bool alwaysQuote)
		{
			if (string.IsNullOrEmpty(param))
				return string.Empty;
			if (!alwaysQuote && param.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
				return param;
			var result = new System.Text.StringBuilder("\"");
			int backslashes = 0;
			foreach (char c in param)
			{
				if (c == '\\')
				{
					backslashes++;
					continue;
				}
				// Backslashes before a quote are doubled and the quote is escaped.
				result.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes).Append(c);
				backslashes = 0;
			}
			// Backslashes before the closing quote are doubled too.
			return result.Append('\\', backslashes * 2).Append('"').ToString();
		}

		public static string GetQuotedParam(string param)
		{
			return GetQuotedParam(param, false);
		}

		public static string GetQuotedPath(string path)
		{
			return GetQuotedParam(path, false);
		}

		/// <summary>
		/// Joins a server directory and a relative path with '/' and quotes the result.
		/// </summary>
		public static string GetQuotedURL(string directoryUrl, string relativePath)
		{
			string url = (directoryUrl ?? string.Empty).TrimEnd('/') + "/" + (relativePath ?? string.Empty).Replace('\\', '/').TrimStart('/');
			return GetQuotedParam(url, false);
		}

		/// <summary>
		/// Reads a date the way the clients print it (ISO 8601 with a time zone) as local time.
		/// </summary>
		public static DateTime ParseDateTime(string value)
		{
			return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces);
		}
	}
}
