using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// The board's layout: the review list on the left; the review's toolbar, the review and its
    /// comments on the right. Each part is shown as the board's LayoutViewModel says.
    /// </summary>
    public class LayoutedPanel : Grid
    {
        private UIElement reviewsControl;
        private UIElement reviewToolBar;
        private UIElement currentReviewControl;
        private UIElement commentsControl;

        public LayoutedPanel()
        {
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition());
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition());
        }

        public UIElement ReviewsControl
        {
            get { return reviewsControl; }
            set { Place(ref reviewsControl, value, 0, 0, 3, "IsReviewListVisible"); }
        }

        public UIElement ReviewToolBar
        {
            get { return reviewToolBar; }
            set { Place(ref reviewToolBar, value, 0, 1, 1, "IsCurrentReviewVisible"); }
        }

        public UIElement CurrentReviewControl
        {
            get { return currentReviewControl; }
            set { Place(ref currentReviewControl, value, 1, 1, 1, "IsCurrentReviewVisible"); }
        }

        public UIElement CommentsControl
        {
            get { return commentsControl; }
            set { Place(ref commentsControl, value, 2, 1, 1, "IsCommentListVisible"); }
        }

        /// <summary>
        /// The parts have view models of their own, so their visibility is bound to the
        /// LayoutViewModel of the panel's data context.
        /// </summary>
        private void Place(ref UIElement slot, UIElement element, int row, int column, int rowSpan, string visibleProperty)
        {
            Children.Remove(slot);
            slot = element;
            if (element == null)
                return;
            SetRow(element, row);
            SetColumn(element, column);
            SetRowSpan(element, rowSpan);
            BindingOperations.SetBinding(element, VisibilityProperty, new Binding("DataContext.LayoutViewModel." + visibleProperty)
            {
                Source = this,
                Converter = new BooleanToVisibilityConverter()
            });
            Children.Add(element);
        }
    }
}
