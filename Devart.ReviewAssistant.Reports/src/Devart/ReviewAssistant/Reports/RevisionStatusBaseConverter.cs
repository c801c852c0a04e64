using Devart.ReviewAssistant.Contracts;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Devart.ReviewAssistant.Reports
{
	/// <summary>
	/// Base of the converters of a report's revision status cells.
	/// </summary>
	public abstract class RevisionStatusBaseConverter : IValueConverter
	{
		public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The status of a cell value: a RevisionStatus, its Int32 value (as a DataTable column of
		/// the enum type holds it), a report status value or a status name; null for anything else.
		/// </summary>
		protected static RevisionStatus? GetRevisionStatus(object value)
		{
			if (value is RevisionStatus)
			{
				return (RevisionStatus)value;
			}
			if (value is int)
			{
				return (RevisionStatus)(int)value;
			}
			var reportValue = value as ReportRevisionStatusValue;
			if (reportValue != null)
			{
				return reportValue.Value;
			}
			RevisionStatus status;
			if (value is string && Enum.TryParse((string)value, out status))
			{
				return status;
			}
			return null;
		}
	}
}
