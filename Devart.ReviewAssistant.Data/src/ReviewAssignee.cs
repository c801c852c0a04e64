/*
 * Entity linking a review to an assigned user through its own Guid key and foreign keys to Review
 * and User.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Devart.ReviewAssistant.Data
{
    public class ReviewAssignee
    {
        public virtual Guid Id { get; set; }

        public virtual Guid ReviewId { get; set; }
        [ForeignKey("ReviewId")]
        public virtual Review Review { get; set; }

        public virtual Guid UserId { get; set; }
        [ForeignKey("UserId")]
        public virtual User User { get; set; }
    }
}
