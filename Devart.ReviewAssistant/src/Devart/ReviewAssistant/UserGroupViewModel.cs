/*
 * Presents a stored group of user ids as one drop-down entry that, when executed, adds the whole
 * group to a participants list. Ids are resolved against Storage each time Text or Execute runs,
 * and ids with no stored user are left out.
 */
namespace Devart.ReviewAssistant
{
    using Devart.ReviewAssistant;
    using Devart.ReviewAssistant.Models;
    using Devart.ReviewAssistant.Store;
    using Devart.ReviewAssistant.View;
    using System;
    using System.Collections.Generic;

    public class UserGroupViewModel : IDropDownItem
    {
        private UserGroup _users;
        private IRecentUsers _reviewParticipantsViewModel;

        public UserGroupViewModel(UserGroup users, IRecentUsers reviewParticipantsViewModel)
        {
            _users = users;
            _reviewParticipantsViewModel = reviewParticipantsViewModel;
        }

        /// <summary>
        /// The item never raises Changed, so subscriptions are ignored.
        /// </summary>
        event EventHandler IDropDownItem.Changed { add { } remove { } }

        public string Text
        {
            get
            {
                // Full names are sorted with the default string comparison and joined with a comma
                // and space; an empty or fully unresolved group gives an empty string.
                List<string> userNames = new List<string>();
                foreach (User user in GetUsers())
                {
                    userNames.Add(user.FullName);
                }
                userNames.Sort();
                return string.Join(@", ", userNames.ToArray());
            }
        }

        public string AlternativeText
        {
            get { return string.Empty; }
        }

        public bool IsEnabled
        {
            get { return true; }
        }

        public bool IsVisible
        {
            get { return true; }
        }

        public void Execute()
        {
            // Resolves users at call time, so ids no longer found in storage are not passed on.
            _reviewParticipantsViewModel.AddUsersGroup(GetUsers());
        }

        private List<User> GetUsers()
        {
            List<User> users = new List<User>();
            foreach (Guid userId in _users.Users)
            {
                User user = Storage.Instance.Users.GetItemById(userId);
                if (user != null)
                {
                    users.Add(user);
                }
            }

            return users;
        }
    }

}
