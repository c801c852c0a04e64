using System.Collections.Generic;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A participant list that takes a remembered group of users at once.
    /// </summary>
    public interface IRecentUsers
    {
        void AddUsersGroup(List<User> users);
    }
}
