/*
 * Join entity pairing a log entry with a user; the composite key (LogEntryId, then UserId) lets
 * each pair appear only once.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Devart.ReviewAssistant.Data
{
    public class MailQueueLogEntry
    {
        [Key, Column(Order = 1)]
        public virtual Guid LogEntryId { get; set; }
        [ForeignKey("LogEntryId")]
        public virtual LogEntry LogEntry { get; set; }
        [Key, Column(Order = 2)]
        public virtual Guid UserId { get; set; }
        [ForeignKey("UserId")]
        public virtual User User { get; set; }
    }
}
