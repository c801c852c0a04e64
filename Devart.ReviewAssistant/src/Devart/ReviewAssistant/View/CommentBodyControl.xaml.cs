namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// The replies of a comment, which CommentControl makes when its reply expander opens.
    /// </summary>
    public partial class CommentBodyControl
    {
        public CommentBodyControl()
        {
            InitializeComponent();
        }
    }
}
