/*
 * Answers permission questions for the current user by asking Storage.Instance for that user's
 * role in a project and letting the role decide which actions it allows. Most checks go through
 * the TryGetProjectRole overloads, and a failed lookup makes the check return false; a lookup
 * fails when the project is missing, no user is signed in, or the store reports no role. Adding
 * users and projects, and removing users and projects, do not look at roles at all and depend only
 * on IsAdminAuthenticated. Project enumeration also applies the project filter from
 * ReviewAssistantOptions, so it yields at most one project when the filter type is not All.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Store
{
    /// <summary>
    /// Contains methods to determine whether user can access projects, reviews, comments etc.
    /// </summary>
    public static class AccessHelper
    {
        /// <summary>
        /// Passes a predicate that accepts everything, so the result is every accessible project
        /// that the current project filter lets through.
        /// </summary>
        public static IList<Project> AllActiveProjects()
        {
            return new List<Project>(AllActiveProjects(x => true));
        }

        /// <summary>
        /// Copies the lazy enumeration into a new list, so the caller gets a snapshot and the
        /// predicate runs once for each accessible project during the copy.
        /// </summary>
        public static IList<Project> AllActiveProjects(Func<Project, bool> predicate)
        {
            return new List<Project>(EnumerateActiveProjects(predicate));
        }

        /// <summary>
        /// Returns on the first item yielded; because EnumerateActiveProjects is an iterator, the
        /// remaining projects are never tested.
        /// </summary>
        public static bool AnyActiveProject(Func<Project, bool> predicate)
        {
            foreach (var item in EnumerateActiveProjects(predicate))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Being an iterator, its body runs only when enumeration starts, and that includes the
        /// null check; both public callers start enumerating at once, so the exception still comes
        /// out of their call.
        /// </summary>
        private static IEnumerable<Project> EnumerateActiveProjects(Func<Project, bool> predicate)
        {
            if (predicate == null)
            {
                throw new ArgumentNullException("predicate");
            }

            // The filter is read when enumeration begins, so a change to the options takes effect
            // on the next enumeration.
            var filter = ReviewAssistantOptions.Instance.FilterOptions.ProjectFilter;

            // With All, every stored project is tested; otherwise only the project whose id the
            // filter holds, and an id with no stored project yields nothing.
            if (filter.FilterType == ProjectFilterType.All)
            {
                foreach (Project project in Storage.Instance.Projects.Items)
                {
                    if (HasAccess(project.Id))
                    {
                        if (predicate(project))
                        {
                            yield return project;
                        }
                    }
                }
            }
            else
            {
                var project = Storage.Instance.Projects.GetItemById(filter.ProjectId);
                if (project != null)
                {
                    if (HasAccess(project.Id))
                    {
                        if (predicate(project))
                        {
                            yield return project;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Access here means only that the store returned a role value for the current user; the
        /// value itself is not inspected.
        /// </summary>
        public static bool HasAccess(Guid projectId)
        {
            ProjectRole role;
            return TryGetProjectRole(projectId, out role);
        }

        /// <summary>
        /// Checks whether user can add reviews to specified project.
        /// </summary>
        /// <param name="projectId">The project.</param>
        /// <returns>True, if user can add reviews, otherwise false.</returns>
        public static bool CanAddReview(Guid projectId)
        {
            // Adding a review requires the same permission as modifying one.
            return CanModifyReview(projectId);
        }

        /// <summary>
        /// Checks whether user can modify reviews of specified project.
        /// </summary>
        /// <param name="projectId">The project.</param>
        /// <returns>True, if user can modify reviews, otherwise false.</returns>
        public static bool CanModifyReview(Guid projectId)
        {
            ProjectRole projectRole;
            if (!TryGetProjectRole(projectId, out projectRole))
            {
                return false;
            }

            // The role value decides whether reviews may be changed; a failed lookup has already
            // returned false.
            return projectRole.CanModifyReviews();
        }

        /// <summary>
        /// Always assigns both outputs: roles is a new list, possibly empty, and reviewerStatus is
        /// null unless the current user is listed as a reviewer. Example: the user is an assignee,
        /// the review has no moderator and its project uses the simple workflow, so the list gains
        /// Moderator and then Assignee, in addition to any Owner, Reviewer or Creator entries.
        /// </summary>
        public static void GetReviewRoles(Review review, out IList<ReviewRole> roles, out ReviewerStatus? reviewerStatus)
        {
            if (review == null)
            {
                throw new ArgumentNullException("review");
            }

            // roles is set before the early returns, so callers receive a list even when no user
            // is signed in.
            var reviewRoles = new List<ReviewRole>();
            roles = reviewRoles;
            reviewerStatus = null;

            var user = Storage.Instance.CurrentUser;
            if (user == null)
            {
                return;
            }

            // Only the first reviewer entry that matches the current user sets the status; entries
            // with a null User are skipped.
            foreach (Reviewer reviewer in review.Reviewers)
            {
                if (reviewer.User != null && reviewer.User.Id == user.Id)
                {
                    reviewerStatus = reviewer.Status;
                    break;
                }
            }

            // Without a project role no roles are added, even for the review's author or a
            // reviewer, although reviewerStatus may already have been set above.
            var projectRole = Storage.Instance.Projects.GetProjectUserRole(review.ProjectId);
            if (projectRole == null || projectRole == ProjectRole.None)
            {
                return;
            }

            // IsOwner repeats the role lookup through TryGetProjectRole.
            if (IsOwner(review.ProjectId))
            {
                reviewRoles.Add(ReviewRole.Owner);
            }

            if (reviewerStatus != null)
            {
                reviewRoles.Add(ReviewRole.Reviewer);
            }

            if (review.ModeratorId != null && review.ModeratorId == user.Id)
            {
                reviewRoles.Add(ReviewRole.Moderator);
            }

            // Here following logic takes place: If review has no moderator and project has simple workflow then
            // all assignees have moderator role.
            foreach (var assigneeId in review.Assignees)
            {
                // The break stops at the first matching assignee. Moderator is added here only
                // when ModeratorId is null, so the explicit moderator check above cannot also have
                // added it.
                if (assigneeId.UserId == user.Id)
                {
                    if (review.ModeratorId == null)
                    {
                        if (review.Project.SimpleWorkflow)
                        {
                            reviewRoles.Add(ReviewRole.Moderator);
                        }
                    }
                    
                    reviewRoles.Add(ReviewRole.Assignee);
                    break;
                }
            }

            if (review.AuthorId == user.Id)
            {
                reviewRoles.Add(ReviewRole.Creator);
            }
        }

        public static bool CanAddComment(Guid projectId)
        {
            return CanModifyComment(projectId);
        }

        public static bool CanModifyComment(Guid projectId)
        {
            ProjectRole projectRole;
            if (!TryGetProjectRole(projectId, out projectRole))
            {
                return false;
            }

            return projectRole.CanModifyComments();
        }

        /// <summary>
        /// A reply needs the comment-modification permission of the comment's project;
        /// CanModifyReply is not consulted.
        /// </summary>
        public static bool CanAddReply(Comment comment)
        {
            return CanModifyComment(comment.ProjectId);
        }

        public static bool CanModifyReply(Guid projectId)
        {
            ProjectRole projectRole;
            if (!TryGetProjectRole(projectId, out projectRole))
            {
                return false;
            }

            return projectRole.CanModifyReplies();
        }

        /// <summary>
        /// A reply with no comment cannot be removed, because the project role has to come from the
        /// comment.
        /// </summary>
        public static bool CanRemoveReply(Reply reply)
        {
            if (reply == null)
            {
                throw new ArgumentNullException("reply");
            }

            var comment = reply.Comment;
            if (comment == null)
            {
                return false;
            }

            ProjectRole projectRole;
            Guid currentUserId;
            if (!TryGetProjectRole(comment.ProjectId, out projectRole, out currentUserId))
            {
                return false;
            }

            // && binds tighter than ||, so this grants removal when the role allows removing any
            // reply, or when it allows removing its own replies and the reply's author is the
            // current user.
            return projectRole.CanRemoveAnyReply() || projectRole.CanRemoveOwnReplies() && reply.AuthorId == currentUserId;
        }

        public static bool CanAddUser()
        {
            return Storage.Instance.IsAdminAuthenticated;
        }

        public static bool CanModifyUser(User user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            // An administrator may modify anyone; any other user may modify only their own record.
            return Storage.Instance.IsAdminAuthenticated || Storage.Instance.CurrentUser.Id == user.Id;
        }

        public static bool CanRemoveUser(User user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            
            // The user argument is used only for the null check; removing a user depends on
            // administrator status alone.
            return Storage.Instance.IsAdminAuthenticated;
        }


        public static bool CanAddProject()
        {
            return Storage.Instance.IsAdminAuthenticated;
        }

        public static bool CanModifyProject(Project project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            // An administrator may modify any project without a role lookup.
            if (Storage.Instance.IsAdminAuthenticated)
            {
                return true;
            }

            ProjectRole projectRole;
            Guid currentUserId;
            if (!TryGetProjectRole(project, out projectRole, out currentUserId))
            {
                return false;
            }

            return projectRole.CanModifyProject();
        }

        public static bool CanRemoveProject(Project project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }

            // Like CanRemoveUser, only the null check uses the argument.
            return Storage.Instance.IsAdminAuthenticated;
        }

        public static bool IsOwner(Guid projectId)
        {
            ProjectRole projectRole;
            // The lookup must succeed and the role must be exactly Owner.
            return TryGetProjectRole(projectId, out projectRole) && projectRole == ProjectRole.Owner;
        }

        /// <summary>
        /// The Guid overloads resolve the project first; the Project overload does the actual work.
        /// </summary>
        static bool TryGetProjectRole(Guid projectId, out ProjectRole projectRole)
        {
            Guid currentUserId;
            Project project = Storage.Instance.Projects.GetItemById(projectId);
            return TryGetProjectRole(project, out projectRole, out currentUserId);
        }

        static bool TryGetProjectRole(Guid projectId, out ProjectRole projectRole, out Guid currentUserId)
        {
            Project project = Storage.Instance.Projects.GetItemById(projectId);
            return TryGetProjectRole(project, out projectRole, out currentUserId);
        }

        /// <summary>
        /// Succeeds only when the project exists, a user is signed in and the store returns a role.
        /// On failure the outputs are ProjectRole.None and an empty Guid, so the out parameters are
        /// always assigned.
        /// </summary>
        static bool TryGetProjectRole(Project project, out ProjectRole projectRole, out Guid currentUserId)
        {
            if (project != null && Storage.Instance.CurrentUser != null)
            {
                var role = Storage.Instance.Projects.GetProjectUserRole(project.Id);
                if (role != null)
                {
                    projectRole = role.Value;
                    currentUserId = Storage.Instance.CurrentUser.Id;
                    return true;
                }
            }

            projectRole = ProjectRole.None;
            currentUserId = default(Guid);
            return false;
        }
    }
}
