/*
 * The action is enabled only while the board's comments panel shows a review that is not new.
 * Performing it hands that review's entity id to the report manager service.
 */
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Exports the review selected on the board as a report.
    /// </summary>
    public class ExportReportAction : ActionBase
    {
        protected override bool GetEnabledInternal()
        {
            ReviewViewModel review = GetSelectedReview();
            // No board, no selected review, or a review flagged as new leaves the action disabled.
            return review != null && !review.IsNew;
        }

        protected override bool PerformActionInternal(params object[] args)
        {
            ReviewViewModel review = GetSelectedReview();
            if (review == null)
                return false;
            GlobalServiceProvider.GetService<IReportManager>().ExportReview(review.Entity.Id);
            return true;
        }

        /// <summary>
        /// Gives null when the service provider returns no board, so each caller checks for null.
        /// </summary>
        internal static ReviewViewModel GetSelectedReview()
        {
            var board = GlobalServiceProvider.GetService<BoardViewModel>();
            return board == null ? null : board.CommentsViewModel.ReviewViewModel;
        }
    }
}
