using System.Windows.Input;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The root of the board tool window: the review list, the comments of its selected entry,
    /// the layout of both and the toolbar. The board is registered with the global service
    /// provider, where the actions and the IDE package find it.
    /// </summary>
    public class BoardViewModel : ViewModelBase
    {
        private readonly CommentsViewModel commentsViewModel;
        private readonly LayoutViewModel layoutViewModel;
        private readonly ReviewsViewModel reviewsViewModel;
        private readonly ToolbarViewModel toolbarViewModel;

        public BoardViewModel()
        {
            // The layout and the review list read the comments, and the review list switches the
            // layout, so they are made in this order.
            commentsViewModel = new CommentsViewModel(this);
            layoutViewModel = new LayoutViewModel(this);
            reviewsViewModel = new ReviewsViewModel(this);
            toolbarViewModel = new ToolbarViewModel();
            Storage.Instance.Updated.AddHandler(this, OnStorageUpdated);
            GlobalServiceProvider.AddService<BoardViewModel>(this);
            reviewsViewModel.Update();
            commentsViewModel.Update();
        }

        public ReviewsViewModel ReviewsViewModel
        {
            get { return reviewsViewModel; }
        }

        public CommentsViewModel CommentsViewModel
        {
            get { return commentsViewModel; }
        }

        public LayoutViewModel LayoutViewModel
        {
            get { return layoutViewModel; }
        }

        public ToolbarViewModel ToolbarViewModel
        {
            get { return toolbarViewModel; }
        }

        /// <summary>
        /// True when the user is logged in and may see at least one project.
        /// </summary>
        public bool HasAccess
        {
            get { return Storage.Instance.IsAuthenticated && AccessHelper.AnyActiveProject(project => true); }
        }

        public ICommand ShowReviewListCommand
        {
            get { return layoutViewModel.ShowReviewListCommand; }
        }

        protected override void Dispose(bool disposing)
        {
            Storage.Instance.Updated.RemoveHandler(this, OnStorageUpdated);
            reviewsViewModel.Dispose();
            commentsViewModel.Dispose();
            layoutViewModel.Dispose();
            toolbarViewModel.Dispose();
            base.Dispose(disposing);
        }

        private void OnStorageUpdated(object sender, StorageChangeEventArgs e)
        {
            OnPropertyChanged("HasAccess");
        }
    }
}
