/*
 * Shortens text to fit a pixel width by inserting "..." and measuring each candidate with WPF
 * FormattedText in the element's own font. Compact binary-searches how many characters to keep,
 * calling GetFormattedText for every try. For paths it shortens only the directory part and keeps
 * the root and file name. GetFormattedText is the shared measuring step and reads font settings
 * from a Control or a PathLabel.
 */
namespace Devart.ReviewAssistant.View
{
	using System;
	using System.Globalization;
	using System.IO;
	using System.Text.RegularExpressions;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;

	public class TextRenderingHelper
	{
#pragma warning disable 0414
		
		public static readonly string EllipsisChars = "...";

		/// <summary>
		/// Matched inside the kept head only, so it strips a trailing space and partial word:
		/// "alpha be" loses " be" and keeps "alpha".
		/// </summary>
		private static Regex rightRegex = new Regex(@"\s+([^\s]*|\s*)$");
		private static Regex leftRegex = new Regex(@"^\S+\s*");

		#region Compact

		/// <summary>
		/// actualWidth receives the measured width of the returned string, which can still exceed
		/// newWidth when even the shortest fallback is too wide.
		/// </summary>
		public static string Compact(string text, UIElement element, EllipsisFormat options, double newWidth, out double actualWidth)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			// Measured before the empty check; GetFormattedText measures null as an empty string.
			actualWidth = GetFormattedText(element, text).Width;

			string pathRoot = string.Empty;
			string path = text;
			string fileName = string.Empty;

			if (string.IsNullOrEmpty(text))
			{
				return text;
			}

			if ((options & (EllipsisFormat.Left | EllipsisFormat.Right)) == 0)
			{
				return text;
			}

			if (actualWidth <= newWidth)
			{
				return text;
			}

			// With Path only the directory between root and file name is shortened, e.g.
			// C:\a\b\c\f.txt gives root C:\, path a\b\c and file f.txt.
			bool isPath = (options & EllipsisFormat.Path) > 0;

			if (isPath)
			{
				pathRoot = Path.GetPathRoot(text);

				string directory = Path.GetDirectoryName(text);
				path = string.IsNullOrEmpty(directory) ? string.Empty : directory.Substring(pathRoot.Length);

				fileName = Path.GetFileName(text);
			}

			// kept is the largest count known to fit; each pass halves keep and tries kept+keep.
			// For length 10, keep goes 10, 5, 3, 2, 1, and only passes that fit add to kept.
			int kept = 0;
			int keep = path.Length;
			int left = 0;
			int right = 0;
			string result = string.Empty;

			while (keep > 1)
			{
				keep -= (keep / 2);

				left = kept + keep; // Number of characters from the beginning.
				right = path.Length; // The index of start of text characters to be removed.

				// Counts longer than the text are skipped.
				if (left <= right)
				{
					// With both sides the count is split: left 6 and length 10 give right 7 and
					// left 3, keeping 3 head and 3 tail characters. Right alone keeps only the
					// tail; Left alone keeps the head, since right stays at the end.
					if ((options & (EllipsisFormat.Left | EllipsisFormat.Right)) == (EllipsisFormat.Left | EllipsisFormat.Right))
					{
						right = right - (left / 2);
						left = left - (left / 2);
					}
					else
						if ((EllipsisFormat.Right & options) > 0)
						{
							right = right - left;
							left = 0;
						}

					// Word mode moves the cut points by the regex match lengths so that partial
					// words are dropped.
					if ((options & EllipsisFormat.Word) > 0)
					{
						if ((options & EllipsisFormat.Left) > 0)
						{
							left -= rightRegex.Match(path, 0, left).Length;
						}

						if ((options & EllipsisFormat.Right) > 0)
						{
							right += leftRegex.Match(path, right).Length;
						}
					}

					string testString = path.Substring(0, left) + EllipsisChars + path.Substring(right);

					if (isPath)
					{
						testString = Path.Combine(Path.Combine(pathRoot, testString), fileName);
					}

					double testWidth = GetFormattedText(element, testString).Width;

					// result changes only when a try fits, so it holds the longest fitting
					// candidate found.
					if (testWidth <= newWidth)
					{
						kept += keep;
						result = testString;
						actualWidth = testWidth;
					}
				}
			}

			// Nothing fit: plain text becomes the ellipsis alone, and a path falls back to
			// root\...\file, then ...\file, or to the bare file name when it has no root or
			// directory.
			if (kept == 0)
			{
				if (!isPath)
				{
					actualWidth = GetFormattedText(element, EllipsisChars).Width;
					return EllipsisChars;
				}

				if (pathRoot.Length == 0 && path.Length == 0)
				{
					actualWidth = GetFormattedText(element, fileName).Width;
					return fileName;
				}

				result = Path.Combine(Path.Combine(pathRoot, EllipsisChars), fileName);
				actualWidth = GetFormattedText(element, result).Width;

				if (actualWidth > newWidth)
				{
					result = Path.Combine(EllipsisChars, fileName);
					actualWidth = GetFormattedText(element, result).Width;
				}
			}

			return result;
		}

		#endregion

		/// <summary>
		/// Takes the full font from a Control, only family, size and foreground from a PathLabel,
		/// and otherwise uses size 10 in black; Arial replaces any missing family.
		/// </summary>
		public static FormattedText GetFormattedText(UIElement element, string text)
		{
			FontFamily fontFamily = null;
			FontStyle fontStyle = FontStyles.Normal;
			FontWeight fontWeight = FontWeights.Normal;
			FontStretch fontStretch = FontStretches.Normal;
			double fontSize = 10;
			Brush foreground = Brushes.Black;
			Control control = element as Control;
			
			if (control != null)
			{
				fontFamily = control.FontFamily;
				fontStyle = control.FontStyle;
				fontWeight = control.FontWeight;
				fontStretch = control.FontStretch;
				fontSize = control.FontSize;
				foreground = control.Foreground;
			}
			else
			{
				PathLabel label = element as PathLabel;
				
				if (label != null)
				{
					fontFamily = label.FontFamily;
					fontSize = label.FontSize;
					foreground = label.Foreground;
				}
			}

			if (fontFamily == null)
			{
				fontFamily = new FontFamily("Arial");
			}

			FormattedText result = new FormattedText(text ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(fontFamily, fontStyle, fontWeight, fontStretch), fontSize, foreground, null, TextFormattingMode.Display);
			
			return result;
		}

#pragma warning restore 0414
	}
}
