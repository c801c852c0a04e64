/*
 * Encodes which comment status changes each role may make, as a fixed table of transitions, each
 * listing its type, allowed roles, source statuses and target status. A request is granted when
 * any of the caller's roles is allowed and the current status is a listed source; lookups scan the
 * table in order. Removal and modification are separate role checks, both limited to the Creator
 * and Assignee roles.
 */
using System;
using System.Collections.Generic;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
    public static class CommentWorkflow
    {
        /// <summary>
        /// Order matters: lookups return the first match, so CloseRegular precedes CloseStrict and
        /// always wins a lookup by target status Closed.
        /// </summary>
        private static readonly CommentTransition[] workflow = new CommentTransition[]
        {
            new CommentTransition(CommentTransitionType.Reopen, 
                new CommentRole[] { CommentRole.Creator, CommentRole.Assignee, CommentRole.Reviewer, CommentRole.Moderator },
                new CommentStatus[] { CommentStatus.Closed, CommentStatus.Fixed }, CommentStatus.Open),
            new CommentTransition(CommentTransitionType.Finish,
                new CommentRole[] { CommentRole.Reviewer },
                new CommentStatus[] { CommentStatus.Open }, CommentStatus.Fixed),
            new CommentTransition(CommentTransitionType.CloseRegular,
                new CommentRole[] { CommentRole.Creator, CommentRole.Assignee, CommentRole.Reviewer, CommentRole.Moderator },
                new CommentStatus[] { CommentStatus.Fixed, CommentStatus.Open }, CommentStatus.Closed),
            new CommentTransition(CommentTransitionType.CloseStrict,
                new CommentRole[] { CommentRole.Creator, CommentRole.Assignee },
                new CommentStatus[] { CommentStatus.Fixed, CommentStatus.Open }, CommentStatus.Closed),
        };

        public static CommentTransition GetTransition(IEnumerable<CommentRole> commentRoles, CommentStatus statusFrom, CommentStatus statusTo, bool hasDefect)
        {
            foreach (var transition in workflow)
            {
                // Example: roles {Reviewer} from Open to Fixed match Finish; roles {Assignee} from
                // Open to Closed match CloseRegular, the first Closed entry; roles {Moderator}
                // from Fixed to Fixed match nothing and return null.
                if (transition.StatusTo == statusTo &&
                    HasAny(commentRoles, transition.Roles) &&
                    Array.IndexOf(transition.StatusesFrom, statusFrom) >= 0)
                {
                    return transition;
                }
            }
            return null;
        }

        public static bool CanDoTransition(IEnumerable<CommentRole> commentRoles, CommentStatus statusFrom, CommentStatus statusTo, bool hasDefect)
        {
            // True exactly when a status lookup finds an entry, so it inherits CloseRegular's
            // wider role list for Closed.
            return null != GetTransition(commentRoles, statusFrom, statusTo, hasDefect);
        }

        /// <summary>
        /// Looks up by transition type rather than target status, so CloseStrict can be checked
        /// even though a status lookup always yields CloseRegular.
        /// </summary>
        public static bool CanDoTransition(CommentTransitionType transitionType, IEnumerable<CommentRole> commentRoles, CommentStatus commentStatus, bool hasDefect)
        {
            foreach (var transition in workflow)
            {
                // Example: CloseStrict with roles {Reviewer} fails, while {Creator} from Open
                // succeeds; Finish from Fixed fails for any role.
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
        /// Only the Creator or Assignee role may remove a comment.
        /// </summary>
        public static bool CanRemoveComment(IEnumerable<CommentRole> commentRoles)
        {
            return HasAny(commentRoles, new CommentRole[] { CommentRole.Creator, CommentRole.Assignee });
        }

        public static bool CanModifyComment(IEnumerable<CommentRole> commentRoles)
        {
            // Uses the same role set as CanRemoveComment, so the two answers always agree.
            return HasAny(commentRoles, new CommentRole[] { CommentRole.Creator, CommentRole.Assignee });
        }

        private static bool HasAny(IEnumerable<CommentRole> enumSource, CommentRole[] potentialMatches)
        {
            // Returns true on the first role found in the list; an empty role sequence yields
            // false, and a null one throws NullReferenceException in foreach.
            foreach (var item in enumSource)
                if (Array.IndexOf(potentialMatches, item) >= 0)
                    return true;

            return false;
        }

    }

}
