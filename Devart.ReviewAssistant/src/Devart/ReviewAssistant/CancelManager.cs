using System.Linq;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The Cancel command of the add-in's tool windows: it ends the editing of a comment on the
    /// board.
    /// </summary>
    public class CancelManager
    {
        private static readonly CancelManager instance = new CancelManager();

        private CancelManager()
        {
        }

        public static CancelManager Instance
        {
            get { return instance; }
        }

        /// <param name="perform">False to ask only whether there is something to cancel.</param>
        /// <returns>True when a comment was (or would be) taken out of editing.</returns>
        public bool Cancel(bool perform)
        {
            var board = GlobalServiceProvider.GetService<BoardViewModel>();
            if (board == null)
                return false;
            CommentViewModel comment = board.CommentsViewModel.Entities.FirstOrDefault(item => item.IsInEdit);
            if (comment == null)
                return false;
            if (perform)
                comment.Cancel(false);
            return true;
        }
    }
}
