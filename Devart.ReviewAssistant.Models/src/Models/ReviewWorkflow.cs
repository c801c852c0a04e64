/*
 * Decides what a user holding a set of review roles may do to a review. A fixed table of six
 * transitions drives every lookup. Each entry pairs a transition type with the roles allowed to
 * run it, the review statuses it may start from, and the review and reviewer statuses it leads to.
 * GetTransition and CanDoTransition scan that table in order, while the other Can* checks test the
 * roles against fixed role lists. All members are static and read the same table, which no member
 * here modifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
	public static class ReviewWorkflow
	{
		/// <summary>
		/// Table order matters because lookups return the first match. Approve and Accept both lead
		/// to Accepted, and Reopen and ReopenForMe both lead to Pending, so for a user holding
		/// roles of both entries the earlier one wins. Accept is the only entry that also lists the
		/// reviewer statuses it may start from, Rejected and Waiting. Close sets no reviewer
		/// status.
		/// </summary>
		static readonly ReviewTransition[] _transitions = new[]
		                                                  	{
		                                                  		new ReviewTransition(ReviewTransitionType.Approve,
		                                                  		                     new[] { ReviewRole.Moderator, ReviewRole.Assignee }, new[] { ReviewStatus.Pending, ReviewStatus.Rejected, ReviewStatus.Closed },
		                                                  		                     ReviewStatus.Accepted, ReviewerStatus.Accepted, true),
		                                                  		new ReviewTransition(ReviewTransitionType.Reopen,
		                                                  		                     new[] { ReviewRole.Moderator, ReviewRole.Assignee }, new[] { ReviewStatus.Pending, ReviewStatus.Rejected, ReviewStatus.Closed, ReviewStatus.Accepted },
		                                                  		                     ReviewStatus.Pending, ReviewerStatus.Waiting, true),
															new ReviewTransition(ReviewTransitionType.Accept,
		                                                  		                     new[] { ReviewRole.Reviewer }, new[] { ReviewStatus.Pending, ReviewStatus.Rejected, ReviewStatus.Closed, ReviewStatus.Accepted },
		                                                  		                     ReviewStatus.Accepted, new[] { ReviewerStatus.Rejected, ReviewerStatus.Waiting }, ReviewerStatus.Accepted, false),
														new ReviewTransition(ReviewTransitionType.Reject,
		                                                  		                     new[] { ReviewRole.Reviewer }, new[] { ReviewStatus.Accepted, ReviewStatus.Pending },
		                                                  		                     ReviewStatus.Rejected, ReviewerStatus.Rejected, false),
														new ReviewTransition(ReviewTransitionType.ReopenForMe,
		                                                  		                     new[] { ReviewRole.Reviewer }, new[] { ReviewStatus.Accepted, ReviewStatus.Rejected },
		                                                  		                     ReviewStatus.Pending, ReviewerStatus.Waiting, false),
														new ReviewTransition(ReviewTransitionType.Close,
		                                                     new[] { ReviewRole.Moderator }, new[] { ReviewStatus.Accepted, ReviewStatus.Pending, ReviewStatus.Rejected },
		                                                     ReviewStatus.Closed, null, true),
		                                                  	};

		/// <summary>
		/// Returns the one table entry of that type, or null if the type has no entry.
		/// </summary>
		public static ReviewTransition GetTransition(ReviewTransitionType transitionType)
		{
			return _transitions.FirstOrDefault(e => e.TransitionType == transitionType);
		}

		/// <summary>
		/// Finds a transition by status change rather than by type. For a user with both Moderator
		/// and Reviewer roles moving from Pending to Accepted, Approve is returned because it comes
		/// before Accept. Returns null when no entry meets all three conditions.
		/// </summary>
		public static ReviewTransition GetTransition(IEnumerable<ReviewRole> reviewRoles, ReviewStatus statusFrom, ReviewStatus statusTo)
		{
			foreach (var transition in _transitions)
			{
				if (transition.StatusTo == statusTo && HasAnyRole(reviewRoles, transition.Roles) &&
				    Array.IndexOf(transition.StatusesFrom, statusFrom) >= 0)
				{
					return transition;
				}
			}

			return null;
		}

		public static bool CanDoTransition(IEnumerable<ReviewRole> reviewRoles, ReviewStatus statusFrom, ReviewStatus statusTo)
		{
			return GetTransition(reviewRoles, statusFrom, statusTo) != null;
		}

		/// <summary>
		/// Passes null as the reviewer starting status, so the check against an entry's allowed
		/// reviewer statuses is skipped.
		/// </summary>
		public static bool CanDoTransition(ReviewTransitionType transitionType, IEnumerable<ReviewRole> reviewRoles,
			ReviewStatus reviewStatus, ReviewerStatus? reviewerStatus)
		{
			return CanDoTransition(transitionType, reviewRoles, reviewStatus, reviewerStatus, null);
		}

		public static bool CanDoTransition(ReviewTransitionType transitionType, IEnumerable<ReviewRole> reviewRoles,
			ReviewStatus reviewStatus, ReviewerStatus? reviewerStatus, ReviewerStatus? reviewerStatusesFrom)
		{
			foreach (var transition in _transitions)
			{
				if (transition.TransitionType == transitionType && HasAnyRole(reviewRoles, transition.Roles))
				{
					if (transition.StatusesFrom == null || (Array.IndexOf(transition.StatusesFrom, reviewStatus) >= 0))
					{
						// Unless the entry is forced, it is refused when the reviewer already
						// holds its target status. For Accept with reviewerStatus Accepted this
						// test fails, no other Accept entry exists, and the method returns false.
						if (transition.ForcedTransition || transition.ReviewerStatusTo != reviewerStatus)
						{
							// The reviewer starting status is checked only when both the caller
							// and the entry give one. For Accept, Waiting or Rejected passes, and
							// any other value returns false at once.
							if (reviewerStatusesFrom != null && transition.ReviewerStatusesFrom != null)
								return Array.IndexOf(transition.ReviewerStatusesFrom, reviewerStatusesFrom) >= 0;

							return true;
						}
					}
				}
			}

			return false;
		}

		public static bool CanModifyUserRoles(IEnumerable<ReviewRole> reviewRoles)
		{
			return HasAnyRole(reviewRoles, ReviewRole.Moderator, ReviewRole.Owner);
		}

		public static bool CanRemoveReview(IEnumerable<ReviewRole> reviewRoles)
		{
			return HasAnyRole(reviewRoles, ReviewRole.Moderator, ReviewRole.Owner, ReviewRole.Creator);
		}

		public static bool CanModifyTitle(IEnumerable<ReviewRole> reviewRoles)
		{
			return HasAnyRole(reviewRoles, ReviewRole.Moderator, ReviewRole.Assignee, ReviewRole.Owner);
		}

		public static bool CanModifyFileItems(IEnumerable<ReviewRole> reviewRoles)
		{
			return HasAnyRole(reviewRoles, ReviewRole.Moderator, ReviewRole.Assignee, ReviewRole.Owner);
		}

		/// <summary>
		/// Comments are allowed only while the review is Pending or Accepted, and only for the
		/// Reviewer, Moderator or Assignee role.
		/// </summary>
		public static bool CanAddComment(IEnumerable<ReviewRole> reviewRoles, ReviewStatus reviewStatus)
		{
			return HasAnyRole(reviewRoles, ReviewRole.Reviewer, ReviewRole.Moderator, ReviewRole.Assignee) &&
				(reviewStatus == ReviewStatus.Pending || reviewStatus == ReviewStatus.Accepted);
		}

		/// <summary>
		/// Unlike the overload above, this checks only the roles and ignores the review status.
		/// </summary>
		public static bool CanAddComment(IEnumerable<ReviewRole> reviewRoles)
		{
			return HasAnyRole(reviewRoles, ReviewRole.Moderator, ReviewRole.Reviewer, ReviewRole.Assignee);
		}

		/// <summary>
		/// Returns true as soon as any given role appears in the allowed list. An empty role
		/// sequence gives false, and a null one throws in the foreach.
		/// </summary>
		private static bool HasAnyRole(IEnumerable<ReviewRole> reviewRoles, params ReviewRole[] rolesOrAnyRole)
		{
			foreach (ReviewRole reviewRole in reviewRoles)
			{
				if (Array.IndexOf(rolesOrAnyRole, reviewRole) >= 0)
					return true;
			}

			return false;
		}
	}
}
