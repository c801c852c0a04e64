/*
 * Adds a top-level comment to the review selected in the board's filter. The action is enabled
 * only when a review view model exists, the user has a role in its project and a comment parent is
 * selected. Running it first saves pending review edits, then creates the comment, registers it
 * and moves to it.
 */
using System;
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Store;

/// <summary>
/// Action for creating top comment for selected review.
/// </summary>
internal sealed class AddCommentFromBoardAction : AddCommentActionBase
{
  readonly BoardViewModel _boardViewModel;

  public AddCommentFromBoardAction(BoardViewModel boardViewModel)
  {
    _boardViewModel = boardViewModel;
  }

  protected override bool GetEnabledInternal()
  {
    ReviewViewModel reviewViewModel = _boardViewModel.CommentsViewModel.ReviewViewModel;
    if (!base.GetEnabledInternal() || reviewViewModel == null || Storage.Instance.Projects.GetProjectUserRole(reviewViewModel.Editable.ProjectId) == ProjectRole.None)
      return false;
    return ViewOptions.Instance.FilterOptions.CommentParentId != null;
  }
  
  protected override bool PerformActionInternal(params object[] parameters)
  {
    CommentParent commentParent = _boardViewModel.ReviewsViewModel.Review;
    // Unsaved changes to the current review are applied first; if applying fails, no comment is
    // created.
    if (commentParent != null && commentParent.IsDirty)
      if (!commentParent.Apply(false))
        return false;
    if (!CheckUserAndAddedItems())
      return false;
    Review review = null;
    if (ViewOptions.Instance.FilterOptions.CommentParentId != null)
      review = ViewOptions.Instance.FilterOptions.CommentParentId.Review;
    if (review == null || !CheckPermissions(review.ProjectId))
      return false;
    Comment comment = CreateComment(review, null);
    if (comment==null)
      return false;
    // The comment is added to the shared comment change context before the event that moves to it
    // is raised.
    ChangeContexts.Comments.AddItem(comment);
    EventAggregator.Instance.ToComment(comment);
    return true;
  }
}
