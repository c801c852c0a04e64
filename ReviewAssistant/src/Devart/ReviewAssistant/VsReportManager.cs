/*
 * Provides report export for the host by passing the review id straight to
 * ReportsCore.ExportReview.
 */
namespace Devart.ReviewAssistant
{
	#region Using Directives
	using System;

	using Devart.ReviewAssistant.Reports;
	#endregion

	public class VsReportManager: IReportManager
	{
		public VsReportManager()
		{
		}

		#region IReportManager Members

		public void ExportReview(Guid reviewId)
		{
			ReportsCore.ExportReview(reviewId);
		}

		#endregion
	}
}
