/*
 * Maps a reviewer status, given either directly or wrapped in an EnumDescription, to an image key.
 * Accepted and Rejected get their reviewer images; every other status gives null. Conversion is
 * one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.View
{
	public sealed class ReviewerStatusToImageConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			ReviewerStatus status;
			if (value is ReviewerStatus)
			{
				status = (ReviewerStatus)value;
			}
			else if (value is EnumDescription<ReviewerStatus>)
			{
				status = ((EnumDescription<ReviewerStatus>)value).Value;
			}
			else
			{
				// Null, or a value of any other type, is not a status, so no image is shown.
				return null;
			}
			switch (status)
			{
				case ReviewerStatus.Accepted:
					return Images.ReviewerAcceptKey;
				case ReviewerStatus.Rejected:
					return Images.ReviewerRejectKey;
				default:
					return null;
			}
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
