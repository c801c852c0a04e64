/*
 * Defines the row types for reviewers, authors and watchers, and the list types for authors and
 * watchers. Each list type ties the shared multi-user base to one collection of the review's
 * editable copy, and it creates rows with itself as their container. ReviewParticipantsViewModel
 * bundles the four lists of one review. The author and watcher lists build their rows inside the
 * base constructor; the moderator list waits until Moderators is first read.
 */
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A reviewer row; it shows the reviewer's verdict.
    /// </summary>
    public class ReviewerViewModel : ReviewUserViewModel<Reviewer>
    {
        public ReviewerViewModel(IMultiUsersViewModel parentContainer, Reviewer reviewer, bool canModifyEntity)
            : base(parentContainer, reviewer, canModifyEntity)
        {
        }

        public ReviewerStatus StatusValue
        {
            // Read from the model on each call; nothing here raises a change notification when the
            // status changes.
            get { return Model.Status; }
        }
    }

    /// <summary>
    /// An author row.
    /// </summary>
    public class ReviewAssigneeViewModel : ReviewUserViewModel<ReviewAssignee>
    {
        public ReviewAssigneeViewModel(IMultiUsersViewModel parentContainer, ReviewAssignee assignee, bool canModifyEntity)
            : base(parentContainer, assignee, canModifyEntity)
        {
        }
    }

    /// <summary>
    /// A watcher row.
    /// </summary>
    public class WatcherViewModel : ReviewUserViewModel<Watcher>
    {
        public WatcherViewModel(IMultiUsersViewModel parentContainer, Watcher watcher, bool canModifyEntity)
            : base(parentContainer, watcher, canModifyEntity)
        {
        }
    }

    /// <summary>
    /// The authors of the review.
    /// </summary>
    public class ReviewAssigneesViewModel : ReviewMultiUsersViewModel<ReviewAssignee, ReviewAssigneeViewModel>
    {
        public ReviewAssigneesViewModel(ReviewViewModel review)
            : base(review)
        {
        }

        protected override ItemCollection<ReviewAssignee> EditableParticipants
        {
            // The base constructor calls this through BuildViewModels before this class's
            // constructor body runs, so it may read only Review, never fields of this class.
            get { return Review.Editable.Assignees; }
        }

        protected override ReviewAssigneeViewModel CreateViewModel(ReviewAssignee model, bool canModifyEntity)
        {
            // Passing this as the container lets the row reach its own list.
            return new ReviewAssigneeViewModel(this, model, canModifyEntity);
        }
    }

    /// <summary>
    /// The watchers of the review.
    /// </summary>
    public class ReviewWatchersViewModel : ReviewMultiUsersViewModel<Watcher, WatcherViewModel>
    {
        public ReviewWatchersViewModel(ReviewViewModel review)
            : base(review)
        {
        }

        protected override ItemCollection<Watcher> EditableParticipants
        {
            // Like the authors list, this is read from the base constructor and uses only Review.
            get { return Review.Editable.Watchers; }
        }

        protected override WatcherViewModel CreateViewModel(Watcher model, bool canModifyEntity)
        {
            return new WatcherViewModel(this, model, canModifyEntity);
        }
    }

    /// <summary>
    /// The four participant lists of a review.
    /// </summary>
    public class ReviewParticipantsViewModel
    {
        public ReviewParticipantsViewModel(ReviewViewModel review)
        {
            // Each list reads the same review's editable copy, so changes made in one list are
            // seen by the others when they rebuild.
            Assignees = new ReviewAssigneesViewModel(review);
            Moderators = new ReviewModeratorsViewModel(review);
            Reviewers = new ReviewReviewersViewModel(review);
            Watchers = new ReviewWatchersViewModel(review);
        }

        public ReviewAssigneesViewModel Assignees { get; private set; }

        public ReviewModeratorsViewModel Moderators { get; private set; }

        public ReviewReviewersViewModel Reviewers { get; private set; }

        public ReviewWatchersViewModel Watchers { get; private set; }
    }
}
