/*
 * Lists the comments of whichever board entry the view options' comment-parent filter selects, and
 * creates new comments for that same parent. Any change of the filter options reloads the list and
 * re-announces the selected review, so bindings follow a new selection. The class registers on the
 * shared filter options when built and unregisters on disposal.
 */
using System;
using System.Windows.Input;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The comments of the entry selected in the board's review list.
    /// </summary>
    public class CommentsViewModel : StorageEntityListViewModel<Comment, CommentViewModel>
    {
        private readonly BoardViewModel boardViewModel;
        private ICommand addUnassociatedCommentCommand;
        private ICommand markAllAsReadCommand;

        public CommentsViewModel(BoardViewModel boardViewModel)
        {
            this.boardViewModel = boardViewModel;
            ViewOptions.Instance.FilterOptions.Changed.AddHandler(this, OnFilterOptionsChanged);
        }

        /// <summary>
        /// The selected review; null when a project's comments or nothing is selected.
        /// </summary>
        public ReviewViewModel ReviewViewModel
        {
            get
            {
                ReviewsViewModel reviews = boardViewModel.ReviewsViewModel;
                // The board builds this list before its review list, so ReviewsViewModel can still
                // be null here; reviews.Review is the selected entry, whose own Review is null for
                // a project entry.
                return reviews == null || reviews.Review == null ? null : reviews.Review.Review;
            }
        }

        /// <summary>
        /// Adds a comment to the selected review that belongs to no line of code.
        /// </summary>
        public ICommand AddUnassociatedCommentCommand
        {
            get
            {
                return addUnassociatedCommentCommand ??
                    (addUnassociatedCommentCommand = ActionsManager.CreateDelegateCommand<AddCommentFromBoardAction>(this));
            }
        }

        public ICommand MarkAllAsReadCommand
        {
            get
            {
                return markAllAsReadCommand ?? (markAllAsReadCommand = new DelegateCommand(delegate()
                {
                    // The finally keeps BeginUpdate and EndUpdate paired even if marking a comment
                    // throws; only the comments currently in the list are marked.
                    UnreadTracker.Instance.BeginUpdate();
                    try
                    {
                        foreach (CommentViewModel comment in Entities)
                            UnreadTracker.Instance.Comments.MarkAsRead(comment.Entity.Id);
                    }
                    finally
                    {
                        UnreadTracker.Instance.EndUpdate();
                    }
                }));
            }
        }

        protected override ItemsChangeContext<Comment> ChangeContext
        {
            get { return ChangeContexts.Comments; }
        }

        protected override CommentViewModel CreateViewModel(Comment entity)
        {
            return new CommentViewModel(entity, true);
        }

        /// <summary>
        /// A comment of the selected review or project by the current user.
        /// </summary>
        protected override Comment CreateEntity()
        {
            // The new comment's parent comes from the filter and not from ReviewViewModel.
            CommentParentId parentId = ViewOptions.Instance.FilterOptions.CommentParentId;
            Review review = parentId.Review;
            // A review parent supplies both the review and its project; otherwise the id is the
            // project's own, e.g. a Project-type parent with id P gives Review null and ProjectId
            // P.
            return new Comment
            {
                Id = GuidHelper.NewGuid(),
                Text = string.Empty,
                Author = Storage.Instance.CurrentUser,
                ProjectId = review != null ? review.ProjectId : parentId.ItemId,
                Review = review
            };
        }

        protected override ViewFilter<Comment> CreateViewFilter()
        {
            return new CommentFilter(ChangeContext);
        }

        protected override void Dispose(bool disposing)
        {
            // Without unregistering, later filter changes would still reach this disposed list.
            ViewOptions.Instance.FilterOptions.Changed.RemoveHandler(this, OnFilterOptionsChanged);
            base.Dispose(disposing);
        }

        private void OnFilterOptionsChanged(object sender, EventArgs e)
        {
            // Update reloads the comments for the new filter; the property notice makes bindings
            // re-read the selected review.
            Update();
            OnPropertyChanged("ReviewViewModel");
        }
    }
}
