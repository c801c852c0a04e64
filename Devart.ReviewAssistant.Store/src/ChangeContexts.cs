/*
 * Publishes shared change contexts for users, projects, reviews, comments and replies as static
 * fields, each taken from its own StorageChangeContext over Storage.Instance. A private singleton
 * subscribes to Storage.Instance.Updated and, when storage is updated, reverts all items in all
 * five contexts.
 */
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Store
{
    public class ChangeContexts
    {
        /// <summary>
        /// Static initializers run in textual order, so this constructor registers the handler
        /// before the context fields below are set; the handler reads those fields only later, when
        /// Updated fires.
        /// </summary>
        static ChangeContexts changeManager = new ChangeContexts();

        ChangeContexts()
        {
            Storage.Instance.Updated.AddHandler(this, StorageUpdated);
        }
        
        /// <summary>
        /// Each field is taken from a separate StorageChangeContext instance.
        /// </summary>
        public static readonly ItemsChangeContext<User> Users
            = new StorageChangeContext(Storage.Instance).Users;

        public static readonly ProjectsChangeContext Projects
            = new StorageChangeContext(Storage.Instance).Projects;

        public static readonly ItemsChangeContext<Review> Reviews
            = new StorageChangeContext(Storage.Instance).Reviews;

        public static readonly ItemsChangeContext<Comment> Comments
            = new StorageChangeContext(Storage.Instance).Comments;

        public static readonly RepliesChangeContext Replies
            = new StorageChangeContext(Storage.Instance).Replies;

        /// <summary>
        /// Pending edits in every context are discarded after storage updates, so nothing tracked
        /// before the update stays in any context.
        /// </summary>
        void StorageUpdated(object sender, StorageChangeEventArgs args)
        {
            Users.StorageContext.RevertAllItems();
            Projects.StorageContext.RevertAllItems();
            Reviews.StorageContext.RevertAllItems();
            Comments.StorageContext.RevertAllItems();
            Replies.StorageContext.RevertAllItems();
        }
    }
}
