using System;
using System.Globalization;

namespace Devart.ReviewAssistant.Reports
{
	/// <summary>
	/// Shows a date cell as the short date ("d") or as the date with the short time ("g").
	/// </summary>
	public sealed class DateTimeFormatDisplayTextConverter : FormatDisplayTextConverter
	{
		public DateTimeFormatDisplayTextConverter(bool dateOnly)
			: base(dateOnly ? "d" : "g")
		{
		}
	}
}
