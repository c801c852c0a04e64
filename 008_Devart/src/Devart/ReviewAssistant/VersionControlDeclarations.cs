// Declarations of the version-control side of the board that the board's view models name:
// the review repository view model, the comparison and file actions, the work items of a review.
// Their own files (ReviewRepositoryViewModel.cs, RevisionActionBase.cs, AlwaysCompareAction.cs,
// NeverCompareAction.cs, ClearBaseFileKeyAction.cs ...) come into the build with the
// version-control side of the UI, which takes these declarations out. Until then a review shows
// no files, and the actions are disabled and do nothing.
using Devart.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant
{
    public class ReviewRepositoryViewModel : ReviewSectionViewModel
    {
        private readonly ReviewRepository editable;

        public ReviewRepositoryViewModel(ReviewViewModel review, ReviewRepository reviewRepository, bool canModifyFileItems, bool isReviewer)
            : base(review, reviewRepository.Id, ReviewViewEntityType.Repository)
        {
            editable = reviewRepository;
        }

        public event ParamEventHandler<ReviewRepository> Removed;

        public ReviewRepository Editable
        {
            get { return editable; }
        }

        public int UnreadFileCount
        {
            get { return 0; }
        }

        public string UnreadFileCountText
        {
            get { return string.Empty; }
        }

        public void MarkAllFilesAsRead()
        {
        }

        public bool AddFiles(bool isNewRepository)
        {
            return false;
        }

        public bool ChooseRevisions(bool isNewRepository)
        {
            return false;
        }

        public void ResetEditionRange()
        {
        }
    }

    public class ReviewWorkItemsViewModel : ViewModelBase
    {
        private bool showRelatedWorkItems;

        public ReviewWorkItemsViewModel(ReviewViewModel review)
        {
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

        public void RefreshWorkItems()
        {
        }
    }

    public class ComparisonActionBase : ActionBase
    {
        protected override bool GetEnabledInternal()
        {
            return false;
        }

        protected override bool PerformActionInternal(params object[] args)
        {
            return false;
        }
    }

    public class OpenWorkingCopyAction : ComparisonActionBase
    {
    }
}

internal sealed class AlwaysCompareAction : Devart.ReviewAssistant.ComparisonActionBase
{
}

internal sealed class NeverCompareAction : Devart.ReviewAssistant.ComparisonActionBase
{
}

internal sealed class ClearBaseFileKeyAction : Devart.ReviewAssistant.ComparisonActionBase
{
}
