/*
 * Builds user lists for the UI and matches free-text names to project members. GetAllUsers and
 * GetUsers take users either from all stored users or from one project's members filtered by role;
 * FillView then wraps them in UserPresentationViewModel items sorted by full name inside a
 * ListCollectionView whose current item is the given user. GuessUser scores each member against a
 * name by email, full name and login name, and GuessUsers repeats this for many names without
 * duplicates.
 */
namespace Devart.ReviewAssistant
{
    using Devart.ReviewAssistant.Common;
    using Devart.ReviewAssistant.Models;
    using Devart.ReviewAssistant.Store;
    using Devart.ReviewAssistant.View;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Data;

    public static class UserHelper
    {
        /// <summary>
        /// True when any non-deleted project has the fixed administrator as a non-deleted member.
        /// </summary>
        public static bool IsFixedAdminProjectMember
        {
            get
            {
                return Storage.Instance.Projects.Items.Any(FixedAdminMemberExists);
            }
        }

        public static CollectionView GetAllUsers(User currentUser, bool canModify)
        {
            return FillView(currentUser, GetUsers(canModify, currentUser));
        }

        public static CollectionView GetUsers(Guid projectId, User selectedUser, Func<ProjectUser, bool> roleMatch)
        {
            return FillView(selectedUser, GetUsers(projectId, roleMatch));
        }

        /// <summary>
        /// Casts the current item to UserPresentationViewModel, so it expects a view built by
        /// FillView.
        /// </summary>
        public static User GetCurrentUser(CollectionView collectionView)
        {
            if (collectionView.CurrentItem != null)
            {
                return ((UserPresentationViewModel)collectionView.CurrentItem).Item;
            }

            return null;
        }

        /// <summary>
        /// Password and initials are always cleared; full name and email are overwritten only when
        /// the integration supplies non-empty values, so existing ones are kept otherwise.
        /// EndUpdate runs even if a setter throws.
        /// </summary>
        public static void UpdateUser(User user, IntegrationUser integrationUser)
        {
            user.BeginUpdate();

            try
            {
                user.Name = integrationUser.ShortLogOn;
                user.Password = string.Empty;
                user.Initials = string.Empty;

                if (!string.IsNullOrEmpty(integrationUser.FullName))
                {
                    user.FullName = integrationUser.FullName;
                }

                if (!string.IsNullOrEmpty(integrationUser.Mail))
                {
                    user.Email = integrationUser.Mail;
                }
            }
            finally
            {
                user.EndUpdate();
            }
        }

        public static List<User> GuessUsers(Project project, IEnumerable<string> names, bool includeViewers = false)
        {
            List<User> users = new List<User>();
            foreach (string name in names)
            {
                User user = GuessUser(project, name, includeViewers);
                // Contains uses User equality, so two names resolving to the same user add it
                // once; unmatched names are dropped, so the result can be shorter than names.
                if (user != null && !users.Contains(user))
                {
                    users.Add(user);
                }
            }

            return users;
        }

        public static User GuessUser(Project project, string name, bool includeViewers)
        {
            if (project == null || name == null)
            {
                return null;
            }

            name = name.Trim();
            if (name.Length == 0)
            {
                return null;
            }

            // shortName is kept only when it differs from the input, so the second scoring pass
            // never repeats the first.
            string shortName = DomainUtils.GetShortUserName(name);
            if (shortName == name)
            {
                shortName = null;
            }

            int result;
            int score = 0;
            User guess = null;

            foreach (ProjectUser projectUser in project.Users)
            {
                if (!includeViewers && projectUser.Role == ProjectRole.Viewer)
                {
                    continue;
                }

                // Full-input matches are multiplied by 10 so any of them outranks every short-name
                // match: an exact email match scores 1050, while the best short-name match scores
                // 105. On equal scores the earlier member wins, because only a strictly higher
                // score replaces the guess.
                result = GetUserScore(projectUser, name)  * 10;
                if (result == 0 && shortName != null)
                {
                    result = GetUserScore(projectUser, shortName);
                }

                if (result > score)
                {
                    score = result;
                    guess = projectUser.User;
                }
            }

            return guess;
        }

        private static IEnumerable<User> GetUsers(Guid projectId, Func<ProjectUser, bool> roleMatch)
        {
            Project project = Storage.Instance.Projects.GetItemById(projectId);
            if (project != null)
            {
                foreach (ProjectUser projectUser in project.Users)
                {
                    if (roleMatch(projectUser))
                    {
                        yield return projectUser.User;
                    }
                }
            }
        }

        /// <summary>
        /// With canModify true every stored user is returned; otherwise only the user whose id
        /// equals the given user's.
        /// </summary>
        private static IEnumerable<User> GetUsers(bool canModify, User user)
        {
            Guid excludedUserId = user == null ? Guid.Empty : user.Id;
            foreach (User u in Storage.Instance.Users.Items)
            {
                if (canModify || u.Id == excludedUserId)
                {
                    yield return u;
                }
            }
        }

        private static CollectionView FillView(User currentUser, IEnumerable<User> users)
        {
            UserPresentationViewModel selectedUser = null;
            var viewData = new List<UserPresentationViewModel>();
            foreach (User user in users)
            {
                // Deleted users are skipped here; if the current user is among them, it is added
                // back below as excluded.
                if (user.IsDeleted)
                {
                    continue;
                }

                UserPresentationViewModel vm = new UserPresentationViewModel(user, false);

                viewData.Add(vm);

                if (currentUser != null && user.Id == currentUser.Id)
                {
                    selectedUser = vm;
                }
            }
            
            viewData.Sort(
                delegate(UserPresentationViewModel left, UserPresentationViewModel right)
                    {
                        return left.Item.FullName.CompareTo(right.Item.FullName);
                    });

            // A current user filtered out earlier (deleted, outside the project or role, or
            // removed by canModify) is put first and flagged as excluded, so the view can still
            // select it.
            if (selectedUser == null && currentUser != null)
            {
                selectedUser = new UserPresentationViewModel(currentUser, true);
                viewData.Insert(0, selectedUser);
            }

            CollectionView view = new ListCollectionView(viewData);
            view.MoveCurrentTo(selectedUser);
            return view;
        }

        /// <summary>
        /// Exact-case matches get 5 points over case-insensitive ones: email 100 or 105, full name
        /// 90 or 95, login name 80 or 85, otherwise 0. Email is checked first, so a name equal to
        /// both email and full name scores as email.
        /// </summary>
        private static int GetUserScore(ProjectUser projectUser, string name)
        {
            User user = projectUser.User;

            if (string.Equals(user.Email, name, StringComparison.InvariantCultureIgnoreCase))
            {
                return 100 + (user.Email == name ? 5 : 0);
            }

            if (string.Equals(user.FullName, name, StringComparison.InvariantCultureIgnoreCase))
            {
                return 90 + (user.FullName == name ? 5 : 0);
            }

            if (string.Equals(user.Name, name, StringComparison.InvariantCultureIgnoreCase))
            {
                return 80 + (user.Name == name ? 5 : 0);
            }

            return 0;
        }

        private static bool FixedAdminMemberExists(Project project)
        {
            return !project.IsDeleted && project.Users.Any(UserIsAdministrator);
        }

        private static bool UserIsAdministrator(ProjectUser user)
        {
            return !user.IsDeleted && user.UserId == GuidHelper.FixedAdminId;
        }
    }
}
