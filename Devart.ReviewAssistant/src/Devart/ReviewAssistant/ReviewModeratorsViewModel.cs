using System;
using System.Windows.Data;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The moderator of the edited review, chosen among the project users who may change reviews.
    /// </summary>
    public class ReviewModeratorsViewModel : ReviewUsersViewModel
    {
        private CollectionView moderators;

        public ReviewModeratorsViewModel(ReviewViewModel review)
            : base(review)
        {
        }

        /// <summary>
        /// The users to choose from; the current one is the moderator, none for a review without.
        /// </summary>
        public CollectionView Moderators
        {
            get
            {
                if (moderators == null)
                    BuildViewModels();
                return moderators;
            }
        }

        public void BuildViewModels()
        {
            if (moderators != null)
                moderators.CurrentChanged -= OnCurrentModeratorChanged;
            moderators = UserHelper.GetUsers(Review.Editable.ProjectId, Review.Editable.Moderator,
                projectUser => ProjectAccessHelper.CanModifyReviews(projectUser.Role));
            moderators.CurrentChanged += OnCurrentModeratorChanged;
            OnPropertyChanged("Moderators");
        }

        /// <summary>
        /// Shows the moderator of the edited review again.
        /// </summary>
        public void Cancel()
        {
            BuildViewModels();
        }

        internal override void RefreshParticipants()
        {
            BuildViewModels();
        }

        private void OnCurrentModeratorChanged(object sender, EventArgs e)
        {
            User moderator = UserHelper.GetCurrentUser(moderators);
            if (moderator != null && moderator.Id != Review.Editable.ModeratorId)
                Review.Editable.Moderator = moderator;
        }
    }
}
