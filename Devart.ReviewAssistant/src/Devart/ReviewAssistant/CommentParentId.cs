using System;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// What comments belong to: a review, or a project for the comments made outside reviews.
    /// </summary>
    public enum CommentParentType
    {
        NotDefined,
        Project,
        Review
    }

    /// <summary>
    /// Identity of a comment parent: its type and the id of the review or project. Two ids are
    /// equal when both parts are.
    /// </summary>
    public class CommentParentId : IEquatable<CommentParentId>
    {
        public CommentParentId()
        {
        }

        public CommentParentId(Project project)
        {
            Type = CommentParentType.Project;
            ItemId = project.Id;
        }

        public CommentParentId(Review review)
        {
            Type = CommentParentType.Review;
            ItemId = review.Id;
        }

        private CommentParentId(CommentParentType type, Guid itemId)
        {
            Type = type;
            ItemId = itemId;
        }

        public CommentParentType Type { get; private set; }

        public Guid ItemId { get; private set; }

        /// <summary>
        /// The review of a Review-type id; null for the other types.
        /// </summary>
        public Review Review
        {
            get { return Type == CommentParentType.Review ? ChangeContexts.Reviews.GetItemById(ItemId) : null; }
        }

        /// <summary>
        /// A comment of a review belongs to the review, any other to its project.
        /// </summary>
        public static CommentParentId FromComment(Comment comment)
        {
            return comment.ReviewId != null
                ? new CommentParentId(CommentParentType.Review, comment.ReviewId.Value)
                : new CommentParentId(CommentParentType.Project, comment.ProjectId);
        }

        public static bool operator ==(CommentParentId left, CommentParentId right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(CommentParentId left, CommentParentId right)
        {
            return !Equals(left, right);
        }

        public bool Equals(CommentParentId other)
        {
            return !ReferenceEquals(other, null) && Type == other.Type && ItemId == other.ItemId;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CommentParentId);
        }

        public override int GetHashCode()
        {
            return ItemId.GetHashCode() ^ (int)Type;
        }
    }
}
