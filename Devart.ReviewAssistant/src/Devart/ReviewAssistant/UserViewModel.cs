using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// A user account as the options edit it.
    /// </summary>
    public class UserViewModel : StorageEntityViewModel<User>
    {
        public UserViewModel(User user)
            : base(user)
        {
        }

        public override bool ContainEntity(User entity)
        {
            return entity != null && Entity.Id == entity.Id;
        }

        protected override StorageChangeContext GetParentChangeContext()
        {
            return ChangeContexts.Users.StorageContext;
        }

        protected override ItemsChangeContext<User> GetChangeContext(StorageChangeContext storageChangeContext)
        {
            return storageChangeContext.Users;
        }

        protected override OperationResult ApplyEntity()
        {
            return ChangeContext.CommitItem(Editable);
        }
    }
}
