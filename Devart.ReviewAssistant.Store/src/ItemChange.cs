using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.ReviewAssistant.Store
{
    /// <summary>
    /// Kind of change of an item in the store or in a change context.
    /// </summary>
    public enum ItemChangeType
    {
        Added,
        Removed,
        Changed
    }

    /// <summary>
    /// Part of the board a pending change comes from.
    /// </summary>
    public enum ChangeSource
    {
        Comment
    }

    /// <summary>
    /// One item that was added, removed or changed.
    /// </summary>
    public class ItemChange<T>
    {
        public ItemChange(T item, ItemChangeType changeType)
        {
            Item = item;
            ChangeType = changeType;
        }

        public T Item { get; private set; }

        public ItemChangeType ChangeType { get; private set; }
    }

    /// <summary>
    /// The changes of one update, raised at once when the update ends.
    /// </summary>
    public class ItemChangesEventArgs<T> : EventArgs
    {
        public ItemChangesEventArgs(IList<ItemChange<T>> changes)
        {
            Changes = changes;
        }

        public IList<ItemChange<T>> Changes { get; private set; }

        public IEnumerable<ItemChange<T>> GetChanges(params ItemChangeType[] changeTypes)
        {
            return Changes.Where(change => Array.IndexOf(changeTypes, change.ChangeType) >= 0).ToList();
        }

        public bool HasChanges(params ItemChangeType[] changeTypes)
        {
            return GetChanges(changeTypes).Any();
        }
    }

    /// <summary>
    /// Collects the changes made between BeginUpdate and EndUpdate and raises them as one event.
    /// </summary>
    internal class ItemChangeBatch<T>
    {
        private readonly List<ItemChange<T>> pending = new List<ItemChange<T>>();
        private int updateCount;

        public ItemChangeBatch(object sender)
        {
            Changed = new Devart.Common.WeakEvent<EventHandler<ItemChangesEventArgs<T>>, ItemChangesEventArgs<T>>(sender);
        }

        public Devart.Common.WeakEvent<EventHandler<ItemChangesEventArgs<T>>, ItemChangesEventArgs<T>> Changed { get; private set; }

        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            updateCount--;
            Flush();
        }

        public void Add(ItemChange<T> change)
        {
            pending.Add(change);
            Flush();
        }

        private void Flush()
        {
            if (updateCount != 0 || pending.Count == 0)
                return;
            var changes = pending.ToList();
            pending.Clear();
            Changed.Invoke(new ItemChangesEventArgs<T>(changes));
        }
    }
}
