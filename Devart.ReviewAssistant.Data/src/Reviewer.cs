/*
 * Entity linking a user to a review as a reviewer with a status, keyed by its own Guid; ReviewId
 * is indexed as ReviewersReviewIdIndex for lookups by review.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Data
{
    public class Reviewer
    {
        public virtual Guid Id { get; set; }

        public virtual ReviewerStatus Status { get; set; }

        [Index("ReviewersReviewIdIndex")]
        public virtual Guid ReviewId { get; set; }
        [ForeignKey("ReviewId")]
        public virtual Review Review { get; set; }

        public virtual Guid UserId { get; set; }
        [ForeignKey("UserId")]
        public virtual User User { get; set; }
    }
}
