namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// The review whose comments the board shows (CommentsViewModel.ReviewViewModel).
    /// </summary>
    public partial class CurrentReviewControl
    {
        public CurrentReviewControl()
        {
            InitializeComponent();
        }
    }
}
