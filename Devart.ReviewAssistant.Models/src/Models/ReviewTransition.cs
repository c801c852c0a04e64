using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
	/// <summary>
	/// One permitted review action: users in Roles may move a review from any of StatusesFrom to
	/// StatusTo, setting the reviewer status to ReviewerStatusTo. A forced transition applies to
	/// every reviewer.
	/// </summary>
	public class ReviewTransition
	{
		public ReviewTransition(ReviewTransitionType transitionType, ReviewRole[] roles, ReviewStatus[] statusesFrom, ReviewStatus statusTo, ReviewerStatus? reviewerStatusTo, bool forcedTransition)
			: this(transitionType, roles, statusesFrom, statusTo, null, reviewerStatusTo, forcedTransition)
		{
		}

		public ReviewTransition(ReviewTransitionType transitionType, ReviewRole[] roles, ReviewStatus[] statusesFrom, ReviewStatus statusTo, ReviewerStatus[] reviewerStatusesFrom, ReviewerStatus? reviewerStatusTo, bool forcedTransition)
		{
			TransitionType = transitionType;
			Roles = roles;
			StatusesFrom = statusesFrom;
			StatusTo = statusTo;
			ReviewerStatusesFrom = reviewerStatusesFrom;
			ReviewerStatusTo = reviewerStatusTo;
			ForcedTransition = forcedTransition;
		}

		public ReviewTransitionType TransitionType { get; private set; }

		public ReviewRole[] Roles { get; private set; }

		public ReviewStatus[] StatusesFrom { get; private set; }

		public ReviewStatus StatusTo { get; private set; }

		public ReviewerStatus[] ReviewerStatusesFrom { get; private set; }

		public ReviewerStatus? ReviewerStatusTo { get; private set; }

		public bool ForcedTransition { get; private set; }
	}
}
