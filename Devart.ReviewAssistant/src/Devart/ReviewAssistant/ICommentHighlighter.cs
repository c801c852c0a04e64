using System;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Marks a comment in the editor of a file.
    /// </summary>
    public interface ICommentHighlighter
    {
        void HighlightComment(string filePath, Guid commentId);

        void PerformCustomAction(string filePath, Action action);
    }
}
