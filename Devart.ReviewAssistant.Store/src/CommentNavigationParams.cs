/*
 * Carries a comment id and a file path that only the constructor can set, because both setters are
 * private.
 */
using Devart.ReviewAssistant.Models;
using System;

namespace Devart.ReviewAssistant.Store
{
    public class CommentNavigationParams
    {
        private Guid commentId;
        private string filePath;

        public CommentNavigationParams(Guid commentId, string filePath)
        {
            this.CommentId = commentId;
            this.FilePath = filePath;
        }

        public Guid CommentId
        {
            get { return commentId; }
            private set { commentId = value; }
        }

        public string FilePath
        {
            get { return filePath; }
            private set { filePath = value; }
        }
    }
}
