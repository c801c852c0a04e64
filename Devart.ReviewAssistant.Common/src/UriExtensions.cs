/*
 * Reads parts of devartreview URIs: the first path segment names a service, the last names a
 * command, and query parameters carry review, comment and project values. Each accessor except
 * GetParameters throws unless the scheme is devartreview.
 */
using System;
using System.Collections.Generic;

namespace Devart.ReviewAssistant.Common
{
	public static class UriExtensions
	{
		#region Public Methods

		public static string CommandName(this Uri uri)
		{
			CheckAppUri(uri);
			if (uri.Segments.Length > 1)
			{
				string command = uri.Segments[uri.Segments.Length - 1].TrimEnd('/');
				if (command == "comment" || uri.Segments.Length > 2)
					return command;
			}
			return "comment";
		}

		public static int CommentId(this Uri uri)
		{
			string value = GetValue(uri, "comment");
			int id;
			// A missing or non-numeric value gives 0.
			if (!int.TryParse(value, out id))
				id = 0;

			return id;
		}

		public static Dictionary<string, string> GetParameters(this Uri uri)
		{
			if (uri == null)
				throw new ArgumentNullException("uri");

			string options = uri.Query.TrimStart('?');

			// Keys are upper-cased and the first occurrence wins, and a pair without exactly one
			// '=' gets an empty value, so ?a=1&A=2&b gives A=1 and B empty. Values stay escaped,
			// and a URI with no query gives null.
			if (!string.IsNullOrEmpty(options))
			{
				string[] pairs = options.Split('&');
				var parameters = new Dictionary<string, string>();
				foreach (string value in pairs)
				{
					string[] parameter = value.Split('=');
					string key = parameter[0].ToUpperInvariant();
					if (!parameters.ContainsKey(key))
						parameters.Add(key, parameter.Length == 2 ? parameter[1] : string.Empty);
				}
				return parameters;
			}
			return null;
		}

		public static string Project(this Uri uri)
		{
			return Uri.UnescapeDataString(GetValue(uri, "project"));
		}

		public static int ReviewId(this Uri uri)
		{
			string value = GetValue(uri, "review");
			int id;
			if (!int.TryParse(value, out id))
				id = 0;

			return id;
		}

		public static string ServiceName(this Uri uri)
		{
			CheckAppUri(uri);
			if (uri.Segments.Length >= 2)
			{
				string service = uri.Segments[1].TrimEnd('/');
				if (service != "comment")
					return service;
			}
			return string.Empty;
		}

		#endregion Public Methods

		#region Private Methods

		private static void CheckAppUri(Uri uri)
		{
			if (uri == null)
				throw new ArgumentNullException("uri");
			if (!uri.Scheme.Equals("devartreview", StringComparison.OrdinalIgnoreCase))
				throw new UriFormatException(Localization.ParserError_InvalidSchema);
		}

		private static string GetValue(Uri uri, string paramName)
		{
			CheckAppUri(uri);
			string value = string.Empty;
			var parameters = GetParameters(uri);
			if (parameters != null && parameters.TryGetValue(paramName.ToUpperInvariant(), out value))
				return value;

			return string.Empty;
		}

		#endregion Private Methods
	}
}
