/*
 * Complex type holding four notification levels that Entity Framework stores as columns of the
 * owning entity's table, named by the Column attributes instead of the default prefixed names.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Data
{
    [ComplexType]
    public class NotificationPreferences
    {
        /// <summary>
        /// Defaults: new reviews notify only when the user is involved; old reviews, comments and
        /// replies notify on all events.
        /// </summary>
        public NotificationPreferences()
        {
            NotifyNewReviews = NotificationLevel.OnlyUserIsInvolved;
            NotifyOldReviews = NotificationLevel.AllEvents;
            NotifyComments = NotificationLevel.AllEvents;
            NotifyReplies = NotificationLevel.AllEvents;
        }

        public NotificationPreferences(NotificationLevel notifyNewReviews, NotificationLevel notifyOldReviews, NotificationLevel notifyComments, NotificationLevel notifyReplies)
        {
            NotifyNewReviews = notifyNewReviews;
            NotifyOldReviews = notifyOldReviews;
            NotifyComments = notifyComments;
            NotifyReplies = notifyReplies;
        }

        /// <summary>
        /// Setters are private, so values change only through the constructors or Entity Framework
        /// materialization.
        /// </summary>
        [Column("NotifyNewReviews")]
        public NotificationLevel NotifyNewReviews { get; private set; }
        [Column("NotifyOldReviews")]
        public NotificationLevel NotifyOldReviews { get; private set; }
        [Column("NotifyComments")]
        public NotificationLevel NotifyComments { get; private set; }
        [Column("NotifyReplies")]
        public NotificationLevel NotifyReplies { get; private set; }
    }
}
