using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The user accounts of the server, as the options page lists them.
    /// </summary>
    public class UsersViewModel : StorageEntityListViewModel<User, UserViewModel>
    {
        /// <summary>
        /// Raised before a user is removed, with the user.
        /// </summary>
        public event ParamEventHandler<User> UserRemoving;

        /// <summary>
        /// Raised after a user was removed, with the user.
        /// </summary>
        public event ParamEventHandler<User> UserRemoved;

        protected override ItemsChangeContext<User> ChangeContext
        {
            get { return ChangeContexts.Users; }
        }

        protected override UserViewModel CreateViewModel(User entity)
        {
            var viewModel = new UserViewModel(entity);
            viewModel.Removing.AddHandler(this, OnUserRemoving);
            viewModel.Removed.AddHandler(this, OnUserRemoved);
            return viewModel;
        }

        protected override User CreateEntity()
        {
            return new User { Id = GuidHelper.NewGuid() };
        }

        private void OnUserRemoving(object sender, CancelParamEventArgs<User> e)
        {
            if (UserRemoving != null)
                UserRemoving(this, ParamEventArgs.From(e.Param));
        }

        private void OnUserRemoved(object sender, ParamEventArgs<User> e)
        {
            if (UserRemoved != null)
                UserRemoved(this, e);
        }
    }
}
