/*
 * Holds one allowed status change of a comment: its type, the roles that may perform it, the
 * statuses it may start from and the status it leads to.
 */
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
    public class CommentTransition
    {
        /// <summary>
        /// The arrays are stored as given and not copied, so later changes the caller makes to them
        /// show through these properties.
        /// </summary>
        public CommentTransition(CommentTransitionType transitionType, CommentRole[] roles, CommentStatus[] statusesFrom, CommentStatus statusTo)
        {
            TransitionType = transitionType;
            Roles = roles;
            StatusesFrom = statusesFrom;
            StatusTo = statusTo;
        }

        public CommentTransitionType TransitionType { get; private set; }

        public CommentRole[] Roles { get; private set; }

        public CommentStatus[] StatusesFrom { get; private set; }

        public CommentStatus StatusTo { get; private set; }
    }
}
