/*
 * Splits, measures and shortens text, and reads a light markup made of *bold*, /italic/ and
 * web-style links. The static constructor builds the line-break set and the three patterns.
 * GetCharStyles gives every character a style and marks markup characters Ignore, and GetPlainText
 * uses that list to drop them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics.CodeAnalysis;

namespace Devart.ReviewAssistant.Common
{
	public static class TextHelper
	{
		#region Public Methods

		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Static fields must be initialized here.")]
		static TextHelper()
		{
			_breakChars = new char[4] { '\r', '\n', (char)0x2028, (char)0x2029 };

			_breaks = new string[_breakChars.Length + 1];
			// CRLF goes first because Split prefers the earlier separator when several match at
			// one position, so "a\r\nb" gives two lines, not three.
			_breaks[0] = "\r\n";
			for (int i = 0; i < _breakChars.Length; i++)
				_breaks[i + 1] = _breakChars[i].ToString();

			// A match must end with one character that the last group accepts, such as a space;
			// the trailing pad added in GetCharStyles supplies it when a link ends the text.
			const string expression = @"
				# find http://www.address.com(/?#%&=-+@/;:$ ), including subdomains
				\b
				((http|https|ftp|file|devartreview)://|(mailto|mailfrom|news|nntp)\:)
				([-\p{L}\d+&@#/%?=~_|!:,.;]*([^-\p{L}\d+&@#/%=~_|!:,.;]\p{P}*))
				\)?";

			_styleRegexps = new Dictionary<FormattedTextStyles, Regex>
			{
				{ FormattedTextStyles.Hyperlink, new Regex(expression, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace) },
				{ FormattedTextStyles.Bold, new Regex(@"(\*.*?\*)") },
				{ FormattedTextStyles.Italic, new Regex(@"(\/.*?\/)") }
			};
		}

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "Parsing URL string.")]
		[SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "We cannot use ReadOnlyCollection here.")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We rethrow all exceptions to our exception helper class.")]
		public static List<FormattedTextStyles> GetCharStyles(string text)
		{
			// The text is padded by one space on each side; the padding is removed again before
			// returning.
			text = ' ' + text + ' ';

			List<FormattedTextStyles> result = new List<FormattedTextStyles>(text.Length);
			for (int i = 0; i < text.Length; i++)
				result.Add(FormattedTextStyles.None);

			foreach (var style in new[] { FormattedTextStyles.Bold, FormattedTextStyles.Italic })
			{
				MatchCollection matches = _styleRegexps[style].Matches(text);
				foreach (Match match in matches)
				{
					// Skips the marker positions, so in " *ab* " only a and b get the
					// style.
					for (int j = match.Index + 1; j < match.Index + match.Length - 1; j++)
						if (result[j] != FormattedTextStyles.Ignore)
							result[j] = result[j] | style;
					result[match.Index] = FormattedTextStyles.Ignore;
					result[match.Index + match.Length - 1] = FormattedTextStyles.Ignore;
				}
			}

			// Links are applied last and overwrite every position they cover, so slashes inside an
			// address that the italic pattern marked Ignore become link text again.
			MatchCollection linkMatches = _styleRegexps[FormattedTextStyles.Hyperlink].Matches(text);
			foreach (Match match in linkMatches)
			{
				var link = ExtractLink(match.Value);
				if (!string.IsNullOrEmpty(link))
				{
					// There should not be any exceptions. This may help to avoid an exception
					// somewhere in 3rd party code while the exception is not actually 
					// ours, so we can't even see it in the debugger.
					try
					{
						new Uri(link);
					}
					catch
					{
						continue;
					}
					for (int i = match.Index; i < match.Index + link.Length; i++)
						result[i] = FormattedTextStyles.Hyperlink;
				}
			}

			result.RemoveAt(0);
			result.RemoveAt(result.Count - 1);

			return result;
		}

		public static string[] GetLines(string text)
		{
			// Null gives no lines, while an empty string gives one empty line.
			if (text == null)
				return new string[0];

			return text.Split(_breaks, StringSplitOptions.None);
		}

		public static string[] GetWords(string text)
		{
			var result = new List<string>();
			if (text != null)
			{
				int wordStart = -1;
				// Running i up to text.Length treats the end as whitespace, so a word that ends
				// the text is still emitted: "  a bc" gives ["a", "bc"].
				for (int i = 0; i <= text.Length; i++)
				{
					bool isWhiteSpace = i == text.Length || char.IsWhiteSpace(text[i]);
					if (isWhiteSpace)
					{
						if (wordStart >= 0)
						{
							result.Add(text.Substring(wordStart, i - wordStart));
							wordStart = -1;
						}
					}
					else
					{
						if (wordStart < 0)
							wordStart = i;
					}
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// Only \n starts a new line, and \r counts as a character. With maxWidth above 0, each
		/// time the width passes it a wrapped line is added and the excess is carried over, so
		/// "abcde" with maxWidth 2 gives 3.
		/// </summary>
		public static int GetLineCount(string text, int maxWidth = 0)
		{
			int lines = 1;
			if (text == null)
				return lines;

			int currentWidth = 0;
			foreach (var c in text)
			{
				if (c == '\n')
				{
					currentWidth = 0;
					lines++;
				}
				else
				{
					currentWidth++;
				}

				if (maxWidth > 0 && currentWidth > maxWidth)
				{
					lines++;
					currentWidth -= maxWidth;
				}
			}

			return lines;
		}

		public static string GetBriefText(string text, int maxLength)
		{
			if (string.IsNullOrEmpty(text) || text.Length <= maxLength)
				return text;

			// The three dots count toward maxLength, so "abcdefgh" with 6 gives "abc...";
			// maxLength must be at least 3 for Substring.
			return text.Substring(0, maxLength - 3) + "...";
		}

		[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", Justification = "Method name is correct.")]
		public static string GetPlainText(string text, bool withoutLineBreaks)
		{
			if (string.IsNullOrEmpty(text))
				return string.Empty;

			List<FormattedTextStyles> charStyles = GetCharStyles(text);
			StringBuilder sb = new StringBuilder(text.Length);
			// Starting as true drops leading breaks, and each later run of break characters
			// becomes one space: "\na\r\n\r\nb" gives "a b".
			bool previousIsLineBreak = true;
			for (int i = 0; i < charStyles.Count; i++)
			{
				if (charStyles[i] != FormattedTextStyles.Ignore)
				{
					if (withoutLineBreaks)
					{
						bool isLineBreak = Array.IndexOf(_breakChars, text[i]) >= 0;
						if (!isLineBreak)
							sb.Append(text[i]);
						else if (!previousIsLineBreak)
							sb.Append(' ');
						previousIsLineBreak = isLineBreak;
					}
					else
					{
						sb.Append(text[i]);
					}
				}
			}
			return sb.ToString();
		}

		public static bool Contains(string target, string value, bool wholeWord, bool ignoreCase)
		{
			target = target ?? string.Empty;
			value = value ?? string.Empty;

			if (ignoreCase)
			{
				target = target.ToLower(CultureInfo.CurrentCulture);
				value = value.ToLower(CultureInfo.CurrentCulture);
			}

			if (wholeWord)
			{
				// \b on both sides makes "cat" match "a cat." but not "concat"; Escape keeps the
				// characters of value literal.
				string pattern = @"\b" + Regex.Escape(value) + @"\b";

				return Regex.IsMatch(target, pattern, RegexOptions.None);
			}

			return target.Contains(value);
		}

		#endregion Public Methods

		#region Private Methods

		private static string ExtractLink(string text)
		{
			const string bracketPairs = "(){}[]<>";
			// Keeps one open counter per bracket kind, where even indexes in bracketPairs open and
			// odd ones close, so in "a_(b)" the parentheses balance and the whole text is kept.
			int[] brackets = new int[bracketPairs.Length / 2];
			for (int i = 0; i < text.Length; i++)
			{
				int index = bracketPairs.IndexOf(text[i]);
				if (index >= 0)
				{
					if (index % 2 == 0)
						brackets[index / 2]++;
					else if (brackets[index / 2]-- == 0)
						return text.Substring(0, i);
				}
			}
			return text;
		}

		#endregion Private Methods

		#region Private Fields

		private static readonly char[] _breakChars;
		private static readonly string[] _breaks;
		private static readonly Dictionary<FormattedTextStyles, Regex> _styleRegexps;

		#endregion Private Fields
	}
}
