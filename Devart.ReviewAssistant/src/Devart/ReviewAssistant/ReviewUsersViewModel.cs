using System;
using System.Collections.Generic;

using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Devart.Common;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Contains functional for manipulating review users.
    /// </summary>
    public abstract class ReviewUsersViewModel : ViewModelBase
    {
        /// <summary>
        /// Set once in the constructor; all event subscriptions hang off this review.
        /// </summary>
        private readonly ReviewViewModel _review;

        internal abstract void RefreshParticipants();

        /// <summary>
        /// Initializes a new instance of the ReviewUsersViewModel class.
        /// </summary>
        /// <param name="review">View model of the review user manipulating with.</param>
        public ReviewUsersViewModel(ReviewViewModel review)
        {
            this._review = review;
            // Editable may be null at first; OnEditableReplaced moves the Changed subscription to
            // whichever editable copy is current.
            if (review.Editable != null)
                review.Editable.Changed.AddHandler(this, OnPropertyChanged);
            review.EditableReplaced += OnEditableReplaced;
            Review.Applied.AddHandler(this, EditableReview_Applied);
            // Cancelling edits restores the old participants, so the list is rebuilt.
            Review.Canceled.AddHandler(this, (sender, e) => RefreshParticipants());
        }

        /// <summary>
        /// Gets the view model of the review user manipulating with.
        /// </summary>
        public ReviewViewModel Review
        {
            get { return _review; }
        }

        /// <summary>
        /// Gets a value idicating whether user can modify reviewers or moderators or not.
        /// </summary>
        public bool CanModifyParticipants
        {
            get { return CanModifyReviewParticipant(); }
        }

        /// <summary>
        /// Returns a value idicating whether user can modify reviewers or moderators or not.
        /// </summary>
        /// <returns></returns>
        protected bool CanModifyReviewParticipant()
        {
            IList<ReviewRole> roles;
            ReviewerStatus? reviewerStatus;
            // Only the roles matter here; the reviewer status is ignored.
            AccessHelper.GetReviewRoles(this.Review.Entity, out roles, out reviewerStatus);
            return ReviewWorkflow.CanModifyUserRoles(roles);
        }

        private void OnPropertyChanged(object sender, EventArgs e)
        {
            RefreshParticipants();
        }

        private void EditableReview_Applied(object sender, ParamEventArgs<Review> e)
        {
            // Raises a change for the whole Review property so bindings re-read it after edits are
            // applied.
            OnPropertyChanged("Review");
        }

        private void OnEditableReplaced(object sender, ParamEventArgs<Review, Review> e)
        {
            var oldReview = e.Param1;
            var newReview = e.Param2;
            if (oldReview != null)
                oldReview.Changed.RemoveHandler(this, OnPropertyChanged);
            if (newReview != null)
                newReview.Changed.AddHandler(this, OnPropertyChanged);
        }
    }
}
