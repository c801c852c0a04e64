/*
 * Entity Framework model of a review comment, linked to its project, its author, an optional
 * assignee, an optional review and an optional repository through Guid foreign keys paired with
 * navigation properties. Its replies, positions and log entries are collections that hang off it.
 * Members are virtual so Entity Framework can create proxy subclasses, and each new instance
 * starts with a fresh RowInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Data
{
    public class Comment : IDeletableDataModel
    {
        #region Properties

        public virtual Guid Id { get; set; }
        public virtual Int32 NumericId { get; set; }
        public virtual CommentStatus Status { get; set; }
        public virtual bool HasDefect { get; set; }
        public virtual string Revision { get; set; }
        public virtual string Text { get; set; }
        public virtual Guid ProjectId { get; set; }

        [ForeignKey("ProjectId")]
        public virtual Project Project { get; set; }
        public virtual Guid AuthorId { get; set; }

        [ForeignKey("AuthorId")]
        public virtual User Author { get; set; }
        /// <summary>
        /// Nullable, so the assignee relationship is optional, while the non-nullable ProjectId and
        /// AuthorId make those relationships required by Entity Framework convention.
        /// </summary>
        public virtual Guid? AssigneeId { get; set; }

        [ForeignKey("AssigneeId")]
        public virtual User Assignee { get; set; }

        /// <summary>
        /// The named index serves lookups of comments by review; a null value leaves the comment
        /// without a review.
        /// </summary>
        [Index("CommentsReviewIdIndex")]
        public virtual Guid? ReviewId { get; set; }

        [ForeignKey("ReviewId")]
        public virtual Review Review { get; set; }
        public virtual Guid? RepositoryId { get; set; }

        [ForeignKey("RepositoryId")]
        public virtual Repository Repository { get; set; }
        public virtual ICollection<Reply> Replies { get; set; }
        public virtual ICollection<CommentPosition> Positions { get; set; }
        public virtual ICollection<LogEntry> LogEntries { get; set; }

        #endregion

        #region Constructors

        public Comment()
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
