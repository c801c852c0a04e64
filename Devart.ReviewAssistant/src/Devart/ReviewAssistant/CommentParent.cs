using System;
using Devart.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// An entry of the board's review list: a review, or the comments of a project made outside
    /// reviews. An entry with neither stands for no selection.
    /// </summary>
    public class CommentParent : IStorageViewModel<Review>, IComparable<CommentParent>, IDisposable
    {
        private readonly Project project;
        private readonly ReviewViewModel review;
        private WeakEvent isDirtyChanged;

        public CommentParent(BoardViewModel boardViewModel)
        {
        }

        public CommentParent(BoardViewModel boardViewModel, Project project)
            : this(boardViewModel)
        {
            this.project = project;
        }

        public CommentParent(BoardViewModel boardViewModel, ReviewViewModel review)
            : this(boardViewModel)
        {
            this.review = review;
            review.IsDirtyChanged.AddHandler(this, OnReviewIsDirtyChanged);
        }

        public CommentParentId Id
        {
            get
            {
                if (review != null)
                    return new CommentParentId(review.Editable);
                return project != null ? new CommentParentId(project) : new CommentParentId();
            }
        }

        /// <summary>
        /// The id by which the list selects the entry; null for no selection.
        /// </summary>
        public ISelectableItemIdentifier ListItemId
        {
            get
            {
                if (review != null)
                    return new GuidSelectableItemIdentifier(review.Entity.Id);
                return project != null ? new GuidSelectableItemIdentifier(project.Id) : null;
            }
        }

        /// <summary>
        /// The review of the entry; null for a project entry.
        /// </summary>
        public ReviewViewModel Review
        {
            get { return review; }
        }

        public ReviewViewModel ViewModel
        {
            get { return review; }
        }

        /// <summary>
        /// The name of the entry's project; the list groups its entries by it.
        /// </summary>
        public string DistinctiveProjectName
        {
            get { return GetDistinctiveProjectName(review != null ? review.Editable.Project : project); }
        }

        public bool IsDirty
        {
            get { return review != null && review.IsDirty; }
        }

        public WeakEvent IsDirtyChanged
        {
            get { return isDirtyChanged ?? (isDirtyChanged = new WeakEvent(this)); }
        }

        public static string GetDistinctiveProjectName(Project project)
        {
            return project == null ? string.Empty : project.Name;
        }

        public bool ContainEntity(Review entity)
        {
            return review != null && review.ContainEntity(entity);
        }

        public bool Apply(bool isSilentApply)
        {
            return review == null || review.Apply(isSilentApply);
        }

        public bool Cancel(bool silent)
        {
            return review == null || review.Cancel(silent);
        }

        /// <summary>
        /// By project; within a project the reviews in the order of <see cref="ReviewComparer"/>,
        /// then the project's own comments.
        /// </summary>
        public int CompareTo(CommentParent other)
        {
            int result = string.Compare(DistinctiveProjectName, other.DistinctiveProjectName, StringComparison.CurrentCultureIgnoreCase);
            if (result == 0)
                result = (review == null).CompareTo(other.review == null);
            if (result == 0 && review != null)
                result = new ReviewComparer().Compare(review.Entity, other.review.Entity);
            return result;
        }

        public void Dispose()
        {
            if (review != null)
                review.Dispose();
        }

        private void OnReviewIsDirtyChanged(object sender, EventArgs e)
        {
            if (isDirtyChanged != null)
                isDirtyChanged.Invoke(EventArgs.Empty);
        }
    }
}
