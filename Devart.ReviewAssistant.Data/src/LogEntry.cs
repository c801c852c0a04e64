/*
 * Entity Framework model of a log record: a typed message tied to a required user and optionally
 * to a review or a comment. Collections of mail and notify queue entries refer back to it. It has
 * an Id and a RowInfo but no IsDeleted flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Data
{
    public class LogEntry : IIdDataModel, IRowInfoDataModel
    {
        #region Properties

        public virtual Guid Id { get; set; }
        public virtual LogEntryType Type { get; set; }
        public virtual string Message { get; set; }
        public virtual Guid UserId { get; set; }

        [ForeignKey("UserId")]
        public virtual User User { get; set; }
        /// <summary>
        /// The review and comment links are both nullable, so an entry may belong to either, both
        /// or neither.
        /// </summary>
        public virtual Guid? ReviewId { get; set; }

        [ForeignKey("ReviewId")]
        public virtual Review Review { get; set; }

        public virtual Guid? CommentId { get; set; }

        [ForeignKey("CommentId")]
        public virtual Comment Comment { get; set; }

        public virtual ICollection<MailQueueLogEntry> MailQueueLogEntries { get; set; }
        public virtual ICollection<NotifyQueueLogEntry> NotifyQueueLogEntries { get; set; }

        #endregion

        #region Constructors

        public LogEntry()
        {
            RowInfo = new RowInfo();
        }

        #endregion

        #region IRowInfoDataModel Members

        public virtual RowInfo RowInfo { get; set; }

        #endregion
    }
}
