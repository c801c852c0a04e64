/*
 * Checks the review and comment workflows: which transition a set of roles gets between two
 * statuses, and whether a named transition is allowed. The review overload of CanDoTransition that
 * takes a transition type also weighs the reviewer's own status, so the same pending review may or
 * may not allow an accept.
 */
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Xunit;

namespace ReviewAssistant.Tests
{
	public class WorkflowTests
	{
		/// <summary>
		/// Each row gives a role, a start status, an end status and the transition type
		/// GetTransition must find; for example, a reviewer going from Pending to Rejected gets
		/// Reject.
		/// </summary>
		[Theory]
		[InlineData(ReviewRole.Reviewer, ReviewStatus.Pending, ReviewStatus.Accepted, ReviewTransitionType.Accept)]
		[InlineData(ReviewRole.Reviewer, ReviewStatus.Pending, ReviewStatus.Rejected, ReviewTransitionType.Reject)]
		[InlineData(ReviewRole.Reviewer, ReviewStatus.Rejected, ReviewStatus.Pending, ReviewTransitionType.ReopenForMe)]
		[InlineData(ReviewRole.Moderator, ReviewStatus.Pending, ReviewStatus.Closed, ReviewTransitionType.Close)]
		[InlineData(ReviewRole.Assignee, ReviewStatus.Rejected, ReviewStatus.Accepted, ReviewTransitionType.Approve)]
		[InlineData(ReviewRole.Assignee, ReviewStatus.Closed, ReviewStatus.Pending, ReviewTransitionType.Reopen)]
		public void ReviewRoleLeadsFromStatusToStatus(ReviewRole role, ReviewStatus from, ReviewStatus to, ReviewTransitionType expected)
		{
			// GetTransition takes a set of roles; each case passes just one.
			ReviewTransition transition = ReviewWorkflow.GetTransition(new[] { role }, from, to);

			Assert.Equal(expected, transition.TransitionType);
		}

		[Fact]
		public void ReviewTransitionsKeepToTheirRolesAndStatuses()
		{
			// A pending review cannot be closed by an assignee, though the theory above lets a
			// moderator close it.
			Assert.False(ReviewWorkflow.CanDoTransition(new[] { ReviewRole.Assignee }, ReviewStatus.Pending, ReviewStatus.Closed));
			Assert.False(ReviewWorkflow.CanDoTransition(new[] { ReviewRole.Reviewer }, ReviewStatus.Closed, ReviewStatus.Rejected));
			// A reviewer who has already accepted cannot accept again; a forced transition can be repeated.
			Assert.False(ReviewWorkflow.CanDoTransition(ReviewTransitionType.Accept, new[] { ReviewRole.Reviewer }, ReviewStatus.Pending, ReviewerStatus.Accepted));
			Assert.True(ReviewWorkflow.CanDoTransition(ReviewTransitionType.Reopen, new[] { ReviewRole.Moderator }, ReviewStatus.Pending, ReviewerStatus.Waiting));
			// Reopen carries Waiting as the reviewer status it leads to.
			Assert.Equal(ReviewerStatus.Waiting, ReviewWorkflow.GetTransition(ReviewTransitionType.Reopen).ReviewerStatusTo);
		}

		[Fact]
		public void CommentRolesLeadFromStatusToStatus()
		{
			Assert.Equal(CommentTransitionType.Finish, CommentWorkflow.GetTransition(new[] { CommentRole.Reviewer }, CommentStatus.Open, CommentStatus.Fixed, false).TransitionType);
			Assert.Equal(CommentTransitionType.Reopen, CommentWorkflow.GetTransition(new[] { CommentRole.Creator }, CommentStatus.Closed, CommentStatus.Open, false).TransitionType);
			Assert.Equal(CommentTransitionType.CloseRegular, CommentWorkflow.GetTransition(new[] { CommentRole.Assignee }, CommentStatus.Fixed, CommentStatus.Closed, false).TransitionType);
			// Null means the roles have no transition between the two statuses: the creator cannot
			// move an open comment to Fixed. Of the two roles asked below, only the assignee may
			// close a comment strictly from Open.
			Assert.Null(CommentWorkflow.GetTransition(new[] { CommentRole.Creator }, CommentStatus.Open, CommentStatus.Fixed, false));
			Assert.True(CommentWorkflow.CanDoTransition(CommentTransitionType.CloseStrict, new[] { CommentRole.Assignee }, CommentStatus.Open, false));
			Assert.False(CommentWorkflow.CanDoTransition(CommentTransitionType.CloseStrict, new[] { CommentRole.Reviewer }, CommentStatus.Open, false));
		}
	}
}
