/*
 * Formats a user's display text for the user lists built by UserHelper, adding resource text for
 * the current user, deleted users and excluded users.
 */
namespace Devart.ReviewAssistant
{
    using Devart.ReviewAssistant;
    using Devart.ReviewAssistant.Models;
    using Devart.ReviewAssistant.Store;

    public class UserPresentationViewModel : ModelPresentationViewModel<User>
    {
        private readonly bool _isExcluded;
        private readonly bool _isCurrentUser;

        /// <summary>
        /// Leaves isCurrentUser false; this is the form FillView uses.
        /// </summary>
        public UserPresentationViewModel(User user, bool isExcluded)
            : this(user, isExcluded, false)
        {
        }

        public UserPresentationViewModel(User user, bool isExcluded, bool isCurrentUser)
            : base(user)
        {
            _isExcluded = isExcluded;
            _isCurrentUser = isCurrentUser;
        }

        /// <summary>
        /// A null item yields a fixed resource string. Otherwise the full name gets a prefix for
        /// the current user and at most one suffix, where deleted takes precedence over excluded,
        /// so a deleted excluded user shows only the deleted text.
        /// </summary>
        public override string Description
        {
            get
            {
                if (Item == null)
                {
                    return global::ResourceStrings.ie(22552973);
                }
                string text = Item.FullName;
                if (_isCurrentUser)
                {
                    text = global::ResourceStrings.ie(22552991) + text;
                }
                if (Item.IsDeleted)
                {
                    text += global::ResourceStrings.ie(22548075);
                }
                else if (_isExcluded)
                {
                    text += global::ResourceStrings.ie(22552995);
                }
                return text;
            }
        }
    }
}
