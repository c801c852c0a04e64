namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// The toolbar of the current review's comments (CommentsViewModel).
    /// </summary>
    public partial class ReviewToolBar
    {
        public ReviewToolBar()
        {
            InitializeComponent();
        }
    }
}
