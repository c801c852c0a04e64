using System;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Exports a review as a report.
    /// </summary>
    public interface IReportManager
    {
        void ExportReview(Guid reviewId);
    }
}
