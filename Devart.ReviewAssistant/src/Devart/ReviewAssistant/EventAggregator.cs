/*
 * Relays navigation requests through one shared instance: each To method raises its matching event
 * with the argument wrapped in ParamEventArgs, and nothing happens when no one has subscribed.
 */
using System;
using Devart.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Passes the requests to show a review, a comment or a comment's place in the editor to the
    /// parts of the add-in that show them.
    /// </summary>
    public class EventAggregator
    {
        private static readonly EventAggregator instance = new EventAggregator();

        private EventAggregator()
        {
        }

        public static EventAggregator Instance
        {
            get { return instance; }
        }

        public event ParamEventHandler<Comment> NavigateToComment;

        public event ParamEventHandler<Review> NavigateToReview;

        public event ParamEventHandler<CommentNavigationParams> NavigateToEditor;

        public void ToComment(Comment comment)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // can't leave it null.
            ParamEventHandler<Comment> handler = NavigateToComment;
            if (handler != null)
                handler(this, ParamEventArgs.From(comment));
        }

        public void ToReview(Review review)
        {
            ParamEventHandler<Review> handler = NavigateToReview;
            if (handler != null)
                handler(this, ParamEventArgs.From(review));
        }

        public void ToEditor(Guid commentId, string filePath)
        {
            ParamEventHandler<CommentNavigationParams> handler = NavigateToEditor;
            // The comment id and file path travel together as one params object.
            if (handler != null)
                handler(this, ParamEventArgs.From(new CommentNavigationParams(commentId, filePath)));
        }
    }
}
