using System.Windows;
using System.Windows.Input;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// The board's review list (ReviewsViewModel).
    /// </summary>
    public partial class ReviewsControl
    {
        public ReviewsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A click on the entry that is already selected (as the open review stays after Back)
        /// opens its details, as selecting an entry does.
        /// </summary>
        private void Entry_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ReviewsViewModel reviews = DataContext as ReviewsViewModel;
            BoardViewModel board = GlobalServiceProvider.GetService<BoardViewModel>();
            if (reviews != null && board != null && reviews.Review == ((FrameworkElement)sender).DataContext)
                board.LayoutViewModel.SwitchToReviewDetails();
        }
    }
}
