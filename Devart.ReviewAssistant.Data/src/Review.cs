/*
 * Entity Framework model of a review: title, status and numeric id, a required author and project,
 * an optional moderator, and collections of reviewers, repositories, assignees, watchers and log
 * entries. Repositories holds ReviewRepository link rows rather than Repository entities, and the
 * reviewed files are reached through the editions of those rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Data
{
    public class Review : IDeletableDataModel
    {
        #region Properties

        /// <summary>
        /// The key is marked explicitly; NumericId beside it is a separate integer and is not part
        /// of the key.
        /// </summary>
        [Key]
        public virtual Guid Id { get; set; }
        public virtual Int32 NumericId { get; set; }

        public virtual string Title { get; set; }
        public virtual ReviewStatus Status { get; set; }
        public virtual Guid AuthorId { get; set; }

        [ForeignKey("AuthorId")]
        public virtual User Author { get; set; }
        /// <summary>
        /// Nullable, so a review may have no moderator, whereas AuthorId and ProjectId are
        /// required.
        /// </summary>
        public virtual Guid? ModeratorId { get; set; }

        [ForeignKey("ModeratorId")]
        public virtual User Moderator { get; set; }
        public virtual Guid ProjectId { get; set; }

        [ForeignKey("ProjectId")]
        public virtual Project Project { get; set; }

        public virtual ICollection<LogEntry> LogEntries { get; set; }
        public virtual ICollection<Reviewer> Reviewers { get; set; }
        public virtual ICollection<ReviewRepository> Repositories { get; set; }
        public virtual ICollection<ReviewAssignee> Assignees { get; set; }
        public virtual ICollection<Watcher> Watchers { get; set; }

        #endregion

        #region Constructors

        public Review()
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
