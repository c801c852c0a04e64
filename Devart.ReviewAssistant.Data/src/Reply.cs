/*
 * Entity Framework model of a reply to a comment, holding its text and required links to its
 * author and its comment.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Devart.ReviewAssistant.Data
{
    public class Reply : IDeletableDataModel
    {
        #region Properties

        public virtual Guid Id { get; set; }
        public virtual string Text { get; set; }
        public virtual Guid AuthorId { get; set; }

        [ForeignKey("AuthorId")]
        public virtual User Author { get; set; }

        /// <summary>
        /// Indexed so a comment's replies are found by CommentId; being non-nullable, it makes
        /// every reply belong to a comment.
        /// </summary>
        [Index("RepliesCommentIdIndex")]
        public virtual Guid CommentId { get; set; }

        [ForeignKey("CommentId")]
        public virtual Comment Comment { get; set; }

        #endregion

        #region Constructors

        public Reply()
        {
            RowInfo = new RowInfo();
        }

        #endregion

        #region IDeletableDataModel Members

        public virtual RowInfo RowInfo { get; set; }
        public virtual bool IsDeleted { get; set; }

        #endregion
    }
}
