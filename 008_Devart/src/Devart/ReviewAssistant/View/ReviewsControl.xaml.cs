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
    }
}
