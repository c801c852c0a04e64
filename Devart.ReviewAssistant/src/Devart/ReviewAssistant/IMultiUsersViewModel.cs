using System;
using System.Collections.Generic;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The list a participant row belongs to.
    /// </summary>
    public interface IMultiUsersViewModel
    {
        ReviewViewModel Review { get; }

        IEnumerable<User> GetAddedParticipants();

        Predicate<object> GetUsersFilter();

        void ReplaceUser(User oldUser, User newUser);
    }
}
