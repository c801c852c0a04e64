using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Shows the board with the details of the review selected on it.
    /// </summary>
    public class ShowReviewAction : ActionBase
    {
        protected override bool GetEnabledInternal()
        {
            return ExportReportAction.GetSelectedReview() != null;
        }

        protected override bool PerformActionInternal(params object[] args)
        {
            ReviewViewModel review = ExportReportAction.GetSelectedReview();
            if (review == null)
                return false;
            GlobalServiceProvider.GetService<IToolWindowManager>().ActivateToolWindow(ToolWindowType.Board);
            EventAggregator.Instance.ToReview(review.Entity);
            return true;
        }
    }
}
