using System;
using System.Collections.Generic;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
    public enum CommentTransitionType
    {
        NoReply,
        WithReply,
        Reject,
        Revert
    }

    /// <summary>
    /// Status rules for review comments: each transition names the roles allowed to make it, the
    /// statuses it may start from and the status it ends in.
    /// </summary>
    public static class CommentWorkflow
    {
        /// <summary>
        /// Order matters: lookups return the first match, so Reject precedes Revert and always wins
        /// a lookup by target status Closed.
        /// </summary>
        private static readonly CommentTransition[] workflow = new CommentTransition[]
        {
            new CommentTransition(CommentTransitionType.WithReply, 
                new CommentRole[] { CommentRole.Author, CommentRole.Assignee, CommentRole.Reviewer, CommentRole.Participant },
                new CommentStatus[] { CommentStatus.Closed, CommentStatus.Resolved }, CommentStatus.New),
            new CommentTransition(CommentTransitionType.NoReply,
                new CommentRole[] { CommentRole.Reviewer },
                new CommentStatus[] { CommentStatus.New }, CommentStatus.Resolved),
            new CommentTransition(CommentTransitionType.Reject,
                new CommentRole[] { CommentRole.Author, CommentRole.Assignee, CommentRole.Reviewer, CommentRole.Participant },
                new CommentStatus[] { CommentStatus.Resolved, CommentStatus.New }, CommentStatus.Closed),
            new CommentTransition(CommentTransitionType.Revert,
                new CommentRole[] { CommentRole.Author, CommentRole.Assignee },
                new CommentStatus[] { CommentStatus.Resolved, CommentStatus.New }, CommentStatus.Closed),
        };

        /// <summary>
        /// Returns the first transition that ends in statusTo, starts from statusFrom and allows at
        /// least one of the given roles; null if none. hasDefect is not consulted.
        /// </summary>
        public static CommentTransition GetTransition(IEnumerable<CommentRole> commentRoles, CommentStatus statusFrom, CommentStatus statusTo, bool hasDefect)
        {
            foreach (var transition in workflow)
            {
                if (transition.StatusTo == statusTo &&
                    HasAny(commentRoles, transition.Roles) &&
                    Array.IndexOf(transition.StatusesFrom, statusFrom) >= 0)
                {
                    return transition;
                }
            }
            return null;
        }

        /// <summary>
        /// True when GetTransition finds a match for these roles and statuses.
        /// </summary>
        public static bool CanDoTransition(IEnumerable<CommentRole> commentRoles, CommentStatus statusFrom, CommentStatus statusTo, bool hasDefect)
        {
            return null != GetTransition(commentRoles, statusFrom, statusTo, hasDefect);
        }

        /// <summary>
        /// Looks up by transition type rather than target status, so Revert can be checked even
        /// though a status lookup always yields Reject.
        /// </summary>
        public static bool CanDoTransition(CommentTransitionType transitionType, IEnumerable<CommentRole> commentRoles, CommentStatus commentStatus, bool hasDefect)
        {
            foreach (var transition in workflow)
            {
                if (transition.TransitionType == transitionType &&
                    HasAny(commentRoles, transition.Roles) &&
                    Array.IndexOf(transition.StatusesFrom, commentStatus) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the Author or Assignee role may remove a comment.
        /// </summary>
        public static bool CanRemoveComment(IEnumerable<CommentRole> commentRoles)
        {
            return HasAny(commentRoles, new CommentRole[] { CommentRole.Author, CommentRole.Assignee });
        }

        public static bool CanModifyComment(IEnumerable<CommentRole> commentRoles)
        {
            return HasAny(commentRoles, new CommentRole[] { CommentRole.Author, CommentRole.Assignee });
        }

        /// <summary>
        /// True if any role from enumSource is in potentialMatches; an empty enumSource gives
        /// false, so a caller with no roles can do nothing.
        /// </summary>
        private static bool HasAny(IEnumerable<CommentRole> enumSource, CommentRole[] potentialMatches)
        {
            foreach (var item in enumSource)
                if (Array.IndexOf(potentialMatches, item) >= 0)
                    return true;

            return false;
        }

    }

}
