/*
 * Picks a revision's foreground: accepted revisions use the theme brush from ReportsCore, every
 * other known status uses white.
 */
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.View;
using System;
using System.Globalization;
using System.Windows.Media;

namespace Devart.ReviewAssistant.Reports
{
	public sealed class RevisionStatusToForegroundConverter : RevisionStatusBaseConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var status = GetRevisionStatus(value);

			if (!status.HasValue)
			{
				// An empty string is returned when no status can be read from the value.
				return string.Empty;
			}

			switch (status)
			{
				case RevisionStatus.Accepted: return ReportsCore.ForegroundBrush;
				default: return Brushes.White;
			}
		}
	}
}
