/*
 * Specializes ItemsSynchronizer for comments: the base class reaches the cached comments through
 * GetItemCollection and uploads one comment through SendItemInternal.
 * RemoveCommentsAssociatedWithReview drops a review's comments from the unsaved new items and from
 * the local cache, raising a Removed change for each cached comment.
 */
using System;
using System.Collections.Generic;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Store
{
    /// <summary>
    /// Synchronizes local cache of comments with the server.
    /// </summary>
    public class CommentsSynchronizer : ItemsSynchronizer<Comment>
    {
        internal CommentsSynchronizer(LocalStorage storage)
            : base(storage)
        {
        }

        public void RemoveCommentsAssociatedWithReview(Guid reviewId)
        {
            Guid id = reviewId;

            // Unsaved new comments of the review are cancelled first, so the cache sweep below
            // only deals with cached items.
            ChangeContexts.Comments.CancelNewItems(delegate(Comment comment) { return comment.ReviewId == id; });

            // i advances only when nothing is removed, because RemoveAt shifts the next item into
            // slot i. Example: [A(review), B(review), C] removes A at 0, then B at 0, then sees C
            // at 0, moves i to 1 and stops.
            int i = 0;
            var items = Storage.GetCache().Comments;
            // BeginUpdate and EndUpdate bracket every Removed change raised during the sweep.
            BeginUpdate();
            try
            {
                if (items != null)
                {
                    while (i < items.Count)
                    {
                        Comment comment = items[i];

                        if (comment.ReviewId == id)
                        {
                            // The change is raised while the comment is still in the list, and
                            // then the comment is removed.
                            OnChange(new ItemChange<Comment>(comment, ItemChangeType.Removed));
                            items.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        protected override GuidItemCollection<Comment> GetItemCollection()
        {
            return Storage.GetCache().Comments;
        }

        /// <summary>
        /// Sends the comment wrapped in a one-element CommentsData. On success the server's map
        /// from comment id to number is copied into NumericId; the array holds the item itself, so
        /// the caller's comment is updated.
        /// </summary>
        protected override OperationResult SendItemInternal(IReviewAssistantService reviewAssistantService, LoginInfo loginInfo, Comment item)
        {
            var commentData = new CommentsData
                {
                    Comments = new[] { item }
                };

            Dictionary<Guid, int> nums;
            var stat = reviewAssistantService.SendComments(loginInfo, commentData, out nums);
            // If the call fails or returns no map, NumericId keeps its current value.
            if (stat.IsOk && nums != null)
            {
                foreach (var comment in commentData.Comments)
                {
                    if (nums.ContainsKey(comment.Id))
                    {
                        comment.NumericId = nums[comment.Id];
                    }
                }
            }

            return stat;
        }
    }
}
