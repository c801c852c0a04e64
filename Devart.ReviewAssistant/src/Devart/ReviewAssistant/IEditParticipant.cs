using System;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A participant slot of a review whose user can be chosen.
    /// </summary>
    public interface IEditParticipant
    {
        bool IsInEditMode { get; set; }

        bool CanModifyEntity { get; }

        Guid? CurrentUserId { get; }

        ReviewViewModel Review { get; }

        bool AllowNullUsers { get; }

        void ApplyUser(User newUser);

        void Cancel();
    }
}
