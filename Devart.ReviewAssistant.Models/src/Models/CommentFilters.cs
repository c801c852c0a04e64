/*
 * Maps each DataFilterType to CommentFilter entries, each listing the comment statuses it accepts
 * and, optionally, the roles a user must hold. The static constructor builds the table once, and
 * the public methods only read it. One IsCommentMatched checks status alone and reports whether a
 * role check is still needed, while the other checks status and roles together. GetStatuses lists
 * the statuses a filter type accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
    public static class CommentFilters
    {
        #region  Nested classes

        /// <summary>
        /// A null Statuses array means any status matches; a null or empty CommentRoles array means
        /// any role matches.
        /// </summary>
        private struct CommentFilter
        {
            public readonly CommentStatus[] Statuses;
            public readonly CommentRole[] CommentRoles;
            public CommentFilter(CommentStatus[] statuses, CommentRole[] roles)
            {
                Statuses = statuses;
                CommentRoles = roles;
            }

            public CommentFilter(CommentStatus status, CommentRole[] roles)
            {
                Statuses = new CommentStatus[] { status };
                CommentRoles = roles;
            }
        }

        #endregion

        private static CommentFilter open;
        private static CommentFilter close;
        private static CommentFilter onFix;
        private static CommentFilter toFix;
        private static CommentFilter myComments;
        private static CommentFilter commentsToMe;
        private static CommentFilter withDefect;
        private static CommentFilter withoutDefect;
        private static Dictionary<DataFilterType, CommentFilter[]> filterItems;

        /// <summary>
        /// Each filter type is registered here with one filter. WithDefect and WithoutDefect get
        /// identical status-only filters, so this table does not tell defects apart. Archive gets
        /// myComments and MyComment gets commentsToMe. Registering a type a second time would throw
        /// from Dictionary.Add.
        /// </summary>
        static CommentFilters()
        {
            open = new CommentFilter(new CommentStatus[] { CommentStatus.Open, CommentStatus.InProgress }, new CommentRole[] { CommentRole.Тester, CommentRole.Developer, default(CommentRole) });
            close = new CommentFilter(CommentStatus.Open, new CommentRole[] { CommentRole.Developer });
            onFix = new CommentFilter(CommentStatus.InProgress, new CommentRole[] { CommentRole.Тester });
            toFix = new CommentFilter(CommentStatus.InProgress, new CommentRole[] { CommentRole.Developer });
            myComments = new CommentFilter(CommentStatus.Close, new CommentRole[] { CommentRole.Тester, CommentRole.Developer, default(CommentRole) });
            commentsToMe = new CommentFilter(new CommentStatus[] { CommentStatus.Open, CommentStatus.InProgress }, null);
            withDefect = new CommentFilter(CommentStatus.Close, null);
            withoutDefect = new CommentFilter(CommentStatus.Close, null);

            filterItems = new Dictionary<DataFilterType, CommentFilter[]>();
            AddToFilterList(DataFilterType.Open, open);
            AddToFilterList(DataFilterType.Close, close);
            AddToFilterList(DataFilterType.ToFix, toFix);
            AddToFilterList(DataFilterType.OnFix, onFix);
            AddToFilterList(DataFilterType.WithDefect, withDefect);
            AddToFilterList(DataFilterType.WithoutDefect, withoutDefect);
            AddToFilterList(DataFilterType.Archive, myComments);
            AddToFilterList(DataFilterType.MyComment, commentsToMe);
        }

        /// <summary>
        /// Returns true on the first filter whose statuses include commentStatus and sets
        /// needRoleCheck when that filter carries roles. For Close with an Open comment it returns
        /// true with needRoleCheck true; for WithDefect with a Close comment it returns true with
        /// needRoleCheck false. Unregistered types return false.
        /// </summary>
        public static bool IsCommentMatched(DataFilterType filterType, CommentStatus commentStatus, out bool needRoleCheck)
        {
            needRoleCheck = false;

            CommentFilter[] filters;
            if (filterItems.TryGetValue(filterType, out filters))
            {
                foreach (var filter in filters)
                {
                    if (filter.Statuses == null || Array.IndexOf(filter.Statuses, commentStatus) >= 0)
                    {
                        needRoleCheck = filter.CommentRoles != null;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when any filter for the type has no status restriction, and an empty list
        /// for an unregistered type. Otherwise it returns the union of statuses, sorted by enum
        /// value and without duplicates; for example, Open yields Open and InProgress.
        /// </summary>
        public static List<CommentStatus> GetStatuses(DataFilterType filterType)
        {
            List<CommentStatus> result = new List<CommentStatus>();
            CommentFilter[] filters;
            if (filterItems.TryGetValue(filterType, out filters))
            {
                foreach (var filter in filters)
                {
                    if (filter.Statuses == null)
                        return null;
                    result.AddRange(filter.Statuses);
                }
            }
            result = result.OrderBy(status => status).Distinct().ToList();
            return result;
        }

        /// <summary>
        /// Unlike the other overload, a filter matches only if both the status and the roles pass;
        /// when the roles fail, the loop moves on to the next filter. For Close, an Open comment
        /// with roles {Developer} matches, while the same comment with no roles does not.
        /// </summary>
        public static bool IsCommentMatched(DataFilterType filterType, CommentStatus commentStatus, IEnumerable<CommentRole> commentRoles)
        {
            CommentFilter[] filters;
            if (filterItems.TryGetValue(filterType, out filters))
            {
                foreach (var filter in filters)
                {
                    if (filter.Statuses == null)
                        return true;
                    if (Array.IndexOf(filter.Statuses, commentStatus) >= 0 && IsAllowedRoles(commentRoles, filter.CommentRoles))
                        return true;
                }
            }
            return false;
        }

        private static void AddToFilterList(DataFilterType filterType, params CommentFilter[] filters)
        {
            filterItems.Add(filterType, filters);
        }

        /// <summary>
        /// Filters whose role lists include default(CommentRole), such as the one for Open, also
        /// accept comments whose roles contain the default value. A null commentRoles fails any
        /// non-empty filter.
        /// </summary>
        private static bool IsAllowedRoles(IEnumerable<CommentRole> commentRoles, CommentRole[] filterRoles)
        {
            if (filterRoles == null || filterRoles.Length == 0)
                return true;

            if (commentRoles != null)
            {
                foreach (var role in commentRoles)
                {
                    if (Array.IndexOf(filterRoles, role) >= 0)
                        return true;
                }
            }
            return false;
        }

    }
}
