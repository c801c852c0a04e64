/*
 * Shows the description text of the revision status that the base converter reads from the bound
 * value, or an empty string when it finds none.
 */
using Devart.Common;
using System;
using System.Globalization;

namespace Devart.ReviewAssistant.Reports
{
	/// <summary>
	/// Shows a revision status by its description.
	/// </summary>
	public sealed class RevisionStatusToTextConverter : RevisionStatusBaseConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var status = GetRevisionStatus(value);
			return status.HasValue ? status.Value.GetEnumDescription() : string.Empty;
		}
	}
}
