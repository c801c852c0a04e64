using System;
using System.Collections.Generic;
using System.Linq;
using Devart.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant.Store
{
    /// <summary>
    /// Pending edits over the items of a parent context: added and modified items stay here
    /// until they are committed to the store or reverted. Changes of the store are passed on.
    /// </summary>
    public class ItemsChangeContext<T> : IItemsContext<T> where T : ModelBase<T>, IRowInfoItem, new()
    {
        protected readonly IItemsContext<T> _parentContext;
        private readonly ItemChangeBatch<T> changes;
        private readonly List<T> addedItems = new List<T>();
        private readonly List<T> modifiedItems = new List<T>();

        public ItemsChangeContext(StorageChangeContext owner, IItemsContext<T> parent)
        {
            StorageContext = owner;
            _parentContext = parent;
            changes = new ItemChangeBatch<T>(this);
            Parent.Changed.AddHandler(this, ParentChanged);
        }

        public StorageChangeContext StorageContext { get; private set; }

        /// <summary>
        /// Raised with the item when it is about to be added.
        /// </summary>
        public event ParamEventHandler<T> ItemAdding;

        public WeakEvent<EventHandler<ItemChangesEventArgs<T>>, ItemChangesEventArgs<T>> Changed
        {
            get { return changes.Changed; }
        }

        public List<T> AddedItems
        {
            get { return addedItems; }
        }

        public List<T> ModifiedItems
        {
            get { return modifiedItems; }
        }

        public int AddedItemsCount
        {
            get { return addedItems.Count; }
        }

        /// <summary>
        /// The stored items, then the added ones; a pending copy of a stored item is reached
        /// through EditItem, so a list shows the stored item and its editor the copy.
        /// </summary>
        public IEnumerable<T> Items
        {
            get { return Parent.Items.Concat(addedItems).ToList(); }
        }

        private ItemsSynchronizer<T> Parent
        {
            get { return (ItemsSynchronizer<T>)_parentContext; }
        }

        public T GetItemById(Guid id)
        {
            return addedItems.FirstOrDefault(item => item.Id == id)
                ?? modifiedItems.FirstOrDefault(item => item.Id == id)
                ?? _parentContext.GetItemById(id);
        }

        public bool IsItemNew(T item)
        {
            return addedItems.Contains(item);
        }

        public void BeginUpdate()
        {
            changes.BeginUpdate();
        }

        public void EndUpdate()
        {
            changes.EndUpdate();
        }

        public void AddItem(T item)
        {
            if (ItemAdding != null)
                ItemAdding(this, ParamEventArgs.From(item));
            SetContext(item);
            addedItems.Add(item);
            changes.Add(new ItemChange<T>(item, ItemChangeType.Added));
        }

        /// <summary>
        /// The copy of the item to edit: a new item is edited in place, a stored one through a
        /// pending copy that is kept until commit or revert.
        /// </summary>
        public T EditItem(T item)
        {
            if (addedItems.Contains(item))
                return item;
            T modified = modifiedItems.FirstOrDefault(m => m.Id == item.Id);
            if (modified == null)
            {
                modified = (T)item.Clone();
                SetContext(modified);
                modifiedItems.Add(modified);
            }
            return modified;
        }

        /// <summary>
        /// Sends the item to the store; once the server took it, it is no longer pending. A new
        /// item leaves the added ones before the store raises it, and its draft is raised as
        /// removed in the same batch as the stored item's addition.
        /// </summary>
        public OperationResult CommitItem(T item)
        {
            BeginUpdate();
            try
            {
                int index = addedItems.IndexOf(item);
                if (index >= 0)
                    addedItems.RemoveAt(index);
                OperationResult result = Parent.CommitItem(item);
                if (result.IsOk)
                {
                    if (index >= 0)
                        changes.Add(new ItemChange<T>(item, ItemChangeType.Removed));
                    modifiedItems.Remove(item);
                }
                else if (index >= 0)
                {
                    addedItems.Insert(index, item);
                }
                return result;
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// A new item is dropped; a stored one is marked deleted and committed.
        /// </summary>
        public OperationResult RemoveItem(T item)
        {
            if (addedItems.Remove(item))
            {
                changes.Add(new ItemChange<T>(item, ItemChangeType.Removed));
                return OperationResult.Ok;
            }
            T deleted = EditItem(item);
            deleted.IsDeleted = true;
            OperationResult result = CommitItem(deleted);
            if (result.IsError)
                deleted.IsDeleted = false;
            return result;
        }

        public OperationResult CommitAllItems()
        {
            foreach (T item in addedItems.Concat(modifiedItems).ToList())
            {
                OperationResult result = CommitItem(item);
                if (result.IsError)
                    return result;
            }
            return OperationResult.Ok;
        }

        public void RevertAllItems()
        {
            BeginUpdate();
            try
            {
                CancelNewItems(item => true);
                foreach (T item in modifiedItems.ToList())
                {
                    modifiedItems.Remove(item);
                    T stored = _parentContext.GetItemById(item.Id);
                    if (stored != null)
                        changes.Add(new ItemChange<T>(stored, ItemChangeType.Changed));
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        public void CancelNewItems(Predicate<T> match)
        {
            BeginUpdate();
            try
            {
                foreach (T item in addedItems.Where(item => match(item)).ToList())
                {
                    addedItems.Remove(item);
                    changes.Add(new ItemChange<T>(item, ItemChangeType.Removed));
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        private void SetContext(T item)
        {
            var holder = item as IStorageContextHolder;
            if (holder != null)
                holder.Context = StorageContext;
        }

        private void ParentChanged(object sender, ItemChangesEventArgs<T> e)
        {
            BeginUpdate();
            try
            {
                foreach (ItemChange<T> change in e.Changes)
                    changes.Add(change);
            }
            finally
            {
                EndUpdate();
            }
        }
    }

    /// <summary>
    /// Pending replies, looked up by the comment they answer.
    /// </summary>
    public class RepliesChangeContext : ItemsChangeContext<Reply>, IReplyItemContext
    {
        public RepliesChangeContext(StorageChangeContext owner, IItemsContext<Reply> parent)
            : base(owner, parent)
        {
        }

        public List<Reply> GetReplies(Guid commentId)
        {
            return Items.Where(reply => reply.CommentId == commentId && !reply.IsDeleted).ToList();
        }

        public int GetAddedRepliesCount(Guid commentId)
        {
            return AddedItems.Count(reply => reply.CommentId == commentId);
        }

        public int GetCommittedRepliesCount(Guid commentId)
        {
            return ((IReplyItemContext)_parentContext).GetReplies(commentId).Count(reply => !reply.IsDeleted);
        }
    }

    /// <summary>
    /// Orders a comment's positions: those of the revision first, then the unconfirmed ones,
    /// then the most recently modified.
    /// </summary>
    public class PositionComparison : IComparer<Tuple<bool, CommentPosition>>
    {
        private readonly string revision;

        public PositionComparison(string revision)
        {
            this.revision = revision;
        }

        public int Compare(Tuple<bool, CommentPosition> x, Tuple<bool, CommentPosition> y)
        {
            int result = IsOfRevision(y).CompareTo(IsOfRevision(x));
            if (result == 0)
                result = y.Item1.CompareTo(x.Item1);
            if (result == 0)
                result = y.Item2.RowInfo.Modified.CompareTo(x.Item2.RowInfo.Modified);
            return result;
        }

        private bool IsOfRevision(Tuple<bool, CommentPosition> position)
        {
            return !string.IsNullOrEmpty(revision) && position.Item2.Revision == revision;
        }
    }
}
