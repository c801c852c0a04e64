using System.Collections.Generic;
using System.Linq;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Which review filters a review falls under for the current user, by the review's status, the
    /// user's roles in it and, for a reviewer, the user's own verdict. Closed reviews fall only
    /// under the archive filters.
    /// </summary>
    public static class ReviewFilters
    {
        /// <summary>
        /// The filters that tell the user's part in a review, in the order they are looked for.
        /// </summary>
        private static readonly DataFilterType[] actionFilters =
        {
            DataFilterType.MyToReview, DataFilterType.MyToRework, DataFilterType.MyToSummarize, DataFilterType.MyCompleted
        };

        private static readonly DataFilterType[] roleFilters =
        {
            DataFilterType.AuthoredByMe, DataFilterType.ModeratedByMe, DataFilterType.ReviewedByMe
        };

        /// <summary>
        /// The first of the user's filters the review falls under; without actionsOnly the role
        /// filters (authored, moderated, reviewed by me) are looked at too. defaultFilterType when
        /// none fits.
        /// </summary>
        public static DataFilterType GetReviewFilterType(ReviewStatus status, IList<ReviewRole> roles, ReviewerStatus? reviewerStatus,
            bool actionsOnly, DataFilterType defaultFilterType)
        {
            IEnumerable<DataFilterType> filters = actionsOnly ? actionFilters : actionFilters.Concat(roleFilters);
            foreach (DataFilterType filterType in filters)
            {
                if (IsReviewMatched(filterType, status, roles, reviewerStatus))
                    return filterType;
            }
            return defaultFilterType;
        }

        public static bool IsReviewMatched(DataFilterType filterType, ReviewStatus status, IList<ReviewRole> roles, ReviewerStatus? reviewerStatus)
        {
            bool isOpen = status != ReviewStatus.Closed;
            bool isReviewer = roles.Contains(ReviewRole.Reviewer);
            bool isMine = isReviewer || roles.Contains(ReviewRole.Moderator) || roles.Contains(ReviewRole.Assignee);
            switch (filterType)
            {
                case DataFilterType.MyReviews:
                    return isOpen && isMine;
                case DataFilterType.MyToReview:
                    return isOpen && isReviewer && reviewerStatus == ReviewerStatus.Waiting;
                case DataFilterType.MyToRework:
                    return status == ReviewStatus.Rejected && roles.Contains(ReviewRole.Assignee);
                case DataFilterType.MyToSummarize:
                    return status == ReviewStatus.Accepted && roles.Contains(ReviewRole.Moderator);
                case DataFilterType.MyCompleted:
                    return isOpen && isReviewer && reviewerStatus != null && reviewerStatus != ReviewerStatus.Waiting;
                case DataFilterType.ModeratedByMe:
                    return isOpen && roles.Contains(ReviewRole.Moderator);
                case DataFilterType.AuthoredByMe:
                    return isOpen && roles.Contains(ReviewRole.Assignee);
                case DataFilterType.ReviewedByMe:
                    return isOpen && isReviewer;
                case DataFilterType.AllReviews:
                    return isOpen;
                case DataFilterType.MyClosed:
                    return !isOpen && isMine;
                default:
                    return !isOpen;
            }
        }
    }
}
