using System.Collections.Generic;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.VersionControl;
using Devart.ReviewAssistant.WorkItems;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The work items related to the revisions of a review, read from the repositories whose
    /// connections know work items (TFS).
    /// </summary>
    public class ReviewWorkItemsViewModel : ViewModelBase
    {
        private readonly ReviewViewModel review;
        private List<WorkItem> workItems;
        private bool showRelatedWorkItems;

        public ReviewWorkItemsViewModel(ReviewViewModel review)
        {
            this.review = review;
        }

        public IList<WorkItem> WorkItems
        {
            get
            {
                if (workItems == null)
                {
                    workItems = new List<WorkItem>();
                    foreach (ReviewRepository reviewRepository in review.Editable.Repositories)
                    {
                        var revisionIds = new List<string>();
                        foreach (ReviewEdition edition in reviewRepository.Editions)
                            revisionIds.AddRange(edition.Revisions.RevisionIds);
                        using (VCConnection connection = VCConnectionFactory.CreateConnection(reviewRepository.Repository))
                        {
                            if (connection == null || !connection.SupportsRelatedWorkItems || revisionIds.Count == 0)
                                continue;
                            VCOperationResult<WorkItem[]> result = connection.GetRelatedWorkItems(revisionIds.ToArray());
                            if (result.ResultType == VCOperationResultType.Success)
                                workItems.AddRange(result.Value);
                        }
                    }
                }
                return workItems;
            }
        }

        public bool ShowRelatedWorkItems
        {
            get { return showRelatedWorkItems; }
            set
            {
                showRelatedWorkItems = value;
                OnPropertyChanged("ShowRelatedWorkItems");
            }
        }

        /// <summary>
        /// The work items are read again when next shown, e.g. after revisions were added.
        /// </summary>
        public void RefreshWorkItems()
        {
            workItems = null;
            OnPropertyChanged("WorkItems");
        }
    }
}
