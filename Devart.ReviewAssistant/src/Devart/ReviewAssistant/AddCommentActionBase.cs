/*
 * Shared helpers for actions that add review comments. Static checks cover the current user,
 * unsaved new reviews or comments, and project permission. CreateComment builds an unsaved comment
 * and can move a review back to Pending after the user confirms. GuessAssignee pre-fills the
 * assignee from file history across editions. Each failing check shows a message and returns false
 * or null.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Devart.ReviewAssistant.View;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Resources;

namespace Devart.ReviewAssistant
{
	public abstract class AddCommentActionBase : ActionBase
	{
		protected static Comment CreateComment(Review review, Repository repository)
		{
			Comment comment;
			Project project;

			// Without a review, the comment belongs to the repository's project, and a repository
			// with no project yields null.
			if (review == null)
			{
				project = repository.Project;
				if (project == null)
					return null;
			}
			else
			{
				project = review.Project;

				IList<ReviewRole> roles;
				ReviewerStatus? reviewerStatus;
				AccessHelper.GetReviewRoles(review, out roles, out reviewerStatus);

				// First checks whether the user's roles allow commenting at all, then whether the
				// review's status does. Only the second failure is recoverable, by moving the
				// review to Pending after a yes answer.
				if (!ReviewWorkflow.CanAddComment(roles))
				{
					MessageWindow.Show(Strings.YouCantAddCommentsToReviewWhichIsNotAssignedToYou,
						MessageIconType.Error);
					return null;
				}

				if (!ReviewWorkflow.CanAddComment(roles, review.Status))
				{
					if (MessageWindow.ShowPromptYesNo(Strings.AddingANewCommentWillChangeTheStateOfTheReviewToInProcess))
					{
						// Edits the review through the change context and commits at once. A
						// failed commit shows the connection error and no comment is created.
						Review editingReview = ChangeContexts.Reviews.EditItem(review);
						editingReview.Status = ReviewStatus.Pending;
						OperationResult result = ChangeContexts.Reviews.CommitItem(editingReview);
						if (result.IsError)
						{
							ErrorHelper.ShowConnectionError(result);
							return null;
						}
					}
					else
					{
						return null;
					}
				}
			}

			// Returns a comment with empty text, a new id, the current user as author and the
			// resolved project; it is not added to any change context here.
			comment = new Comment();
			comment.Text = string.Empty;
			comment.Id = GuidHelper.NewGuid();
			comment.Author = Storage.Instance.CurrentUser;
			comment.Project = project;
			comment.Repository = repository;
			comment.Review = review;
			return comment;
		}

		protected static bool CheckUserAndAddedItems()
		{
			if (Storage.Instance.CurrentUser == null)
			{
				MessageWindow.Show(Strings.YouCantWriteCommentsUnderAnonymousAccount,
					MessageIconType.Error);
				return false;
			}

			// Refuses while any new review or comment awaits saving. One added but uncommitted
			// review gives a count of 1 and blocks.
			if (ChangeContexts.Reviews.AddedItemsCount > 0 || ChangeContexts.Comments.AddedItemsCount > 0)
			{
				MessageWindow.Show(Strings.TheReviewOrCommentHasNotBeenSavedYetSaveChangesBeforeAddingANewComment,
					MessageIconType.Error);
				return false;
			}
			return true;
		}

		protected static bool CheckPermissions(Guid projectId)
		{
			if (!AccessHelper.CanAddComment(projectId))
			{
				MessageWindow.Show(Strings.YouCantAddCommentsToThisProject,
					MessageIconType.Error);
				return false;
			}
			return true;
		}

		protected void GuessAssignee(Comment comment, string relativePath)
		{
			// AssigneeId is left untouched when the review, repository or revision is missing.
			if (comment.Review == null ||
				comment.Repository == null ||
				string.IsNullOrEmpty(comment.Revision))
				return;

			ReviewRepository repository = comment.Review.Repositories.Find(rr => rr.RepositoryId == comment.RepositoryId);
			if (repository == null)
				return;

			// Finds the edition containing the comment's revision. An unknown revision falls back
			// to the last edition. With no editions the index is -1, so the loop below does not
			// run.
			int editionIndex = repository.Editions.FindIndex(e => Array.IndexOf(e.Revisions.RevisionIds, comment.Revision) >= 0);
			if (editionIndex < 0)
				editionIndex = repository.Editions.Count - 1;

			Guid? assigneeId = null;
			string comparisonPath = relativePath.ToUpperInvariant();
			// Walks editions up to that index; the path must carry the same non-null guessed
			// assignee in every edition that lists it. A in edition 0 and A in edition 2 gives A;
			// A then B, or any edition without a guess, assigns nothing.
			for (int i = 0; i <= editionIndex; i++)
			{
				ReviewEdition edition = repository.Editions[i];
				FileItem fi = edition.FileItems.Find(f => f.RelativePath.ToUpperInvariant() == comparisonPath);
				if (fi != null)
				{
					if (fi.GuessedAssigneeId == null)
						return;

					if (assigneeId != null && assigneeId != fi.GuessedAssigneeId)
						return;

					assigneeId = fi.GuessedAssigneeId;
				}
			}

			// The guess is applied only when that user is among the review's assignees.
			if (assigneeId == null || comment.Review.Assignees.Find(ra => ra.UserId == assigneeId) == null)
				return;

			comment.AssigneeId = assigneeId;
		}

		protected override bool GetEnabledInternal()
		{
			return !Storage.Instance.IsInUpdate;
		}
	}
}
