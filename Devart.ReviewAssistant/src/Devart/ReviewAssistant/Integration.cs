using System;
using System.Linq;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The outside directories users are imported from.
    /// </summary>
    public enum IntegrationSystem
    {
        VisualStudio,
        ActiveDirectory
    }

    /// <summary>
    /// An outside directory of users: its locations (domains, teams) and the users in them.
    /// </summary>
    public abstract class Integration
    {
        protected abstract IntegrationUser[] GetUsersInternal(IntegrationLocation location, string filter);

        protected abstract IntegrationLocation GetDefaultLocationInternal();

        protected abstract IntegrationLocation[] GetLocationsInternal();

        protected abstract bool CheckConnectionInternal();

        /// <summary>
        /// Finds the user an imported one already is: the same directory Guid, or the same user id
        /// on the same external server; null when there is none.
        /// </summary>
        public static Func<IntegrationUser, User> GetUserMap(User[] users)
        {
            return integrationUser => users.FirstOrDefault(user =>
                (integrationUser.Guid != Guid.Empty && user.PrincipalGuid == integrationUser.Guid) ||
                (integrationUser.ExternalUserId != null && user.ExternalUserId == integrationUser.ExternalUserId &&
                 user.ExternalServerUrl == integrationUser.ExternalServerUrl));
        }

        /// <summary>
        /// Fills the user (a new one for null; a deleted one is restored) from the imported user.
        /// </summary>
        public static User GetUser(IntegrationUser integrationUser, User user)
        {
            if (user == null)
                user = new User { Id = GuidHelper.NewGuid() };
            UserHelper.UpdateUser(user, integrationUser);
            user.BeginUpdate();
            try
            {
                user.IsDeleted = false;
                user.PrincipalGuid = integrationUser.Guid == Guid.Empty ? (Guid?)null : integrationUser.Guid;
                user.ExternalServerUrl = integrationUser.ExternalServerUrl;
                user.ExternalUserId = integrationUser.ExternalUserId;
            }
            finally
            {
                user.EndUpdate();
            }
            return user;
        }
    }

    /// <summary>
    /// An outside directory refused a query; the message is the directory's.
    /// </summary>
    public class IntegrationException : Exception
    {
        public IntegrationException(string message)
            : base(message)
        {
        }
    }
}
