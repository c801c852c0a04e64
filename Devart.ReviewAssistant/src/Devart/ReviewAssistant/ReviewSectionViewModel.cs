/*
 * Base for one collapsible section of a review view. Its expanded state is kept per entity id and
 * section type in a shared store, so each section reopens the way it was last left.
 */
using System;

namespace Devart.ReviewAssistant
{
    public abstract class ReviewSectionViewModel : ViewModelBase
    {
        private readonly ReviewViewModel review;
        private Guid innerEntityId;
        private ReviewViewEntityType entityType;
        private bool isExpanded;

        protected ReviewSectionViewModel(ReviewViewModel review, Guid? innerEntityId, ReviewViewEntityType entityType)
        {
            if (review == null)
                throw new ArgumentNullException("review");
            this.review = review;
            this.entityType = entityType;
            // Without an inner entity id, the key falls back to the review's own id. The stored
            // state is applied with byUser false. Since the field starts false, a stored false
            // changes nothing and raises no notification.
            this.innerEntityId = (innerEntityId) ?? Review.Editable.Id;
            SetIsExpanded(ExpandedStateStore.GetInstance().GetExpanded(this.innerEntityId, this.entityType), false);
        }


        public ReviewViewModel Review
        {
            get { return review; }
        }

        public bool IsDirty
        {
            get { return review.IsDirty; }
            set { review.IsDirty = value; }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set { SetIsExpanded(value, true); }
        }

        internal virtual void OnIsExpandedChanged(bool value) { }

        private void SetIsExpanded(bool value, bool byUser)
        {
            // Only a real change is written to the store, notified and passed to
            // OnIsExpandedChanged.
            if (isExpanded != value)
            {
                isExpanded = value;
                ExpandedStateStore.GetInstance().SetExpanded(innerEntityId, entityType, value);
                OnPropertyChanged("IsExpanded", byUser);
                OnIsExpandedChanged(value);
            }
        }
    }
}
