/*
 * Review states of a revision, each with display text in a Description attribute.
 */
using System.ComponentModel;

namespace Devart.ReviewAssistant.Contracts
{
    public enum RevisionStatus
    {
        [Description("")]
        NeedsReview,

        [Description("Open")]
        Open,

        [Description("Accepted")]
        Accepted,

        [Description("Rejected")]
        Rejected
    }
}
