using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Store
{
    /// <summary>
    /// Keeps the cached items of one kind and sends a committed item to the server; every change
    /// of the cache is raised through Changed.
    /// </summary>
    public abstract class ItemsSynchronizer<T> : IItemsContext<T>, IEnumerable<T>
        where T : ModelBase<T>, IRowInfoItem, new()
    {
        private readonly ItemChangeBatch<T> changes;

        protected ItemsSynchronizer(LocalStorage storage)
        {
            Storage = storage;
            changes = new ItemChangeBatch<T>(this);
        }

        protected LocalStorage Storage { get; private set; }

        public WeakEvent<EventHandler<ItemChangesEventArgs<T>>, ItemChangesEventArgs<T>> Changed
        {
            get { return changes.Changed; }
        }

        public IEnumerable<T> Items
        {
            get { return GetItemCollection(); }
        }

        public T GetItemById(Guid id)
        {
            return GetItemCollection().GetItemById(id);
        }

        public void BeginUpdate()
        {
            changes.BeginUpdate();
        }

        public void EndUpdate()
        {
            changes.EndUpdate();
        }

        /// <summary>
        /// Sends the item to the server; once the server has taken it, the cache holds it.
        /// </summary>
        public OperationResult CommitItem(T item)
        {
            OperationResult result = Storage.Context.With((service, loginInfo) => SendItemInternal(service, loginInfo, item));
            if (result.IsOk)
                Put(item);
            return result;
        }

        protected void OnChange(ItemChange<T> change)
        {
            changes.Add(change);
        }

        protected abstract GuidItemCollection<T> GetItemCollection();

        protected abstract OperationResult SendItemInternal(IReviewAssistantService reviewAssistantService, LoginInfo loginInfo, T item);

        /// <summary>
        /// Puts an item the server holds into the cache: a deleted one leaves it, a new one is
        /// added (and raised as the given change), a known one takes the new values.
        /// </summary>
        internal void Put(T item, ItemChangeType newItemChange = ItemChangeType.Added)
        {
            var items = GetItemCollection();
            T cached = items.GetItemById(item.Id);
            if (item.IsDeleted)
            {
                if (cached != null)
                {
                    OnChange(new ItemChange<T>(cached, ItemChangeType.Removed));
                    items.Remove(cached);
                }
            }
            else if (cached == null)
            {
                var holder = item as IStorageContextHolder;
                if (holder != null)
                    holder.Context = Storage.Owner;
                items.Add(item);
                OnChange(new ItemChange<T>(item, newItemChange));
            }
            else if (!ReferenceEquals(cached, item))
            {
                cached.Assign(item);
                OnChange(new ItemChange<T>(cached, ItemChangeType.Changed));
            }
            else
            {
                OnChange(new ItemChange<T>(cached, ItemChangeType.Changed));
            }
        }

        /// <summary>
        /// Replaces the cache with the items loaded from the server. A load is announced by
        /// Storage.Updated, on which the lists rebuild, so its items are raised as changed:
        /// Added and Removed stay for what this client adds, commits or removes.
        /// </summary>
        internal void Load(IEnumerable<T> items)
        {
            BeginUpdate();
            try
            {
                var collection = GetItemCollection();
                foreach (T item in collection.ToList())
                {
                    OnChange(new ItemChange<T>(item, ItemChangeType.Changed));
                }
                collection.Clear();
                foreach (T item in items)
                {
                    Put(item, ItemChangeType.Changed);
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return GetItemCollection().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The users, sent to the server as part of the hierarchy.
    /// </summary>
    public class UsersSynchronizer : ItemsSynchronizer<User>
    {
        internal UsersSynchronizer(LocalStorage storage)
            : base(storage)
        {
        }

        protected override GuidItemCollection<User> GetItemCollection()
        {
            return Storage.GetCache().Users;
        }

        protected override OperationResult SendItemInternal(IReviewAssistantService reviewAssistantService, LoginInfo loginInfo, User item)
        {
            return reviewAssistantService.SendHierarchy(loginInfo, new HierarchyData { Users = new[] { item } });
        }
    }

    /// <summary>
    /// The projects with their members and repositories; also finds a repository by its id.
    /// </summary>
    public class ProjectsSynchronizer : ItemsSynchronizer<Project>, IItemsContext<Repository>
    {
        internal ProjectsSynchronizer(LocalStorage storage)
            : base(storage)
        {
            Changed.AddHandler(this, delegate { OnDataChanged(); });
        }

        /// <summary>
        /// Raised after the projects of the cache have changed.
        /// </summary>
        public event EventHandler DataChanged;

        /// <summary>
        /// The role of the user (by default the current one) in the project, or null without one.
        /// </summary>
        public ProjectRole? GetProjectUserRole(Guid projectId)
        {
            User user = Storage.Owner.CurrentUser;
            return user == null ? null : GetProjectUserRole(projectId, user.Id);
        }

        public ProjectRole? GetProjectUserRole(Guid projectId, Guid userId)
        {
            Project project = GetItemById(projectId);
            if (project == null)
                return null;
            ProjectUser projectUser = project.Users.GetProjectUser(userId);
            return projectUser == null ? (ProjectRole?)null : projectUser.Role;
        }

        Repository IItemsContext<Repository>.GetItemById(Guid id)
        {
            return Items.SelectMany(project => project.Repositories).FirstOrDefault(repository => repository.Id == id);
        }

        protected override GuidItemCollection<Project> GetItemCollection()
        {
            return Storage.GetCache().Projects;
        }

        protected override OperationResult SendItemInternal(IReviewAssistantService reviewAssistantService, LoginInfo loginInfo, Project item)
        {
            var projectInfo = new ProjectInfo { Project = item, Users = item.Users.ToArray(), Repositories = item.Repositories.ToArray() };
            return reviewAssistantService.SendHierarchy(loginInfo, new HierarchyData { Projects = new[] { projectInfo } });
        }

        private void OnDataChanged()
        {
            if (DataChanged != null)
                DataChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The reviews with their repositories, editions, files and participants.
    /// </summary>
    public class ReviewsSynchronizer : ItemsSynchronizer<Review>
    {
        internal ReviewsSynchronizer(LocalStorage storage)
            : base(storage)
        {
        }

        protected override GuidItemCollection<Review> GetItemCollection()
        {
            return Storage.GetCache().Reviews;
        }

        protected override OperationResult SendItemInternal(IReviewAssistantService reviewAssistantService, LoginInfo loginInfo, Review item)
        {
            ReviewInfo reviewInfo = ToReviewInfo(item);
            OperationResult result = reviewAssistantService.SendReview(loginInfo, ref reviewInfo);
            if (result.IsOk && reviewInfo != null && reviewInfo.Review != null)
                item.NumericId = reviewInfo.Review.NumericId;
            return result;
        }

        internal static ReviewInfo ToReviewInfo(Review review)
        {
            var editions = review.Repositories.SelectMany(repository => repository.Editions).ToArray();
            return new ReviewInfo
            {
                Review = review,
                Repositories = review.Repositories.ToArray(),
                Editions = editions,
                FileItems = editions.SelectMany(edition => edition.FileItems).ToArray(),
                Reviewers = review.Reviewers.ToArray(),
                Assignees = review.Assignees.ToArray(),
                Watchers = review.Watchers.ToArray()
            };
        }

        /// <summary>
        /// Links the parts the contract carries side by side to their review.
        /// </summary>
        internal static Review FromReviewInfo(ReviewInfo reviewInfo)
        {
            Review review = reviewInfo.Review;
            foreach (ReviewRepository repository in reviewInfo.Repositories ?? new ReviewRepository[0])
            {
                repository.Review = review;
                review.Repositories.Add(repository);
                foreach (ReviewEdition edition in (reviewInfo.Editions ?? new ReviewEdition[0]).Where(e => e.ReviewRepositoryId == repository.Id))
                {
                    edition.ReviewRepository = repository;
                    repository.Editions.Add(edition);
                    foreach (FileItem fileItem in (reviewInfo.FileItems ?? new FileItem[0]).Where(f => f.ReviewEditionId == edition.Id))
                    {
                        fileItem.ReviewEdition = edition;
                        edition.FileItems.Add(fileItem);
                    }
                }
            }
            foreach (Reviewer reviewer in reviewInfo.Reviewers ?? new Reviewer[0])
            {
                reviewer.Review = review;
                review.Reviewers.Add(reviewer);
            }
            foreach (ReviewAssignee assignee in reviewInfo.Assignees ?? new ReviewAssignee[0])
            {
                assignee.Review = review;
                review.Assignees.Add(assignee);
            }
            foreach (Watcher watcher in reviewInfo.Watchers ?? new Watcher[0])
            {
                watcher.Review = review;
                review.Watchers.Add(watcher);
            }
            return review;
        }
    }

    /// <summary>
    /// The replies to comments, sent to the server with the comments data.
    /// </summary>
    public class RepliesSynchronizer : ItemsSynchronizer<Reply>, IReplyItemContext
    {
        internal RepliesSynchronizer(LocalStorage storage)
            : base(storage)
        {
        }

        public List<Reply> GetReplies(Guid commentId)
        {
            return Items.Where(reply => reply.CommentId == commentId).ToList();
        }

        protected override GuidItemCollection<Reply> GetItemCollection()
        {
            return Storage.GetCache().Replies;
        }

        protected override OperationResult SendItemInternal(IReviewAssistantService reviewAssistantService, LoginInfo loginInfo, Reply item)
        {
            Dictionary<Guid, int> numericIds;
            return reviewAssistantService.SendComments(loginInfo, new CommentsData { Replies = new[] { item } }, out numericIds);
        }
    }
}
