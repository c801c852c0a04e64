/*
 * Provides a list base that raises Changed on every insert, removal, replacement and clear, unless
 * BeginUpdate has been called: nested BeginUpdate and EndUpdate pairs fold all changes into one
 * event at the outermost EndUpdate. Assign refills the list inside one such batch, and the
 * predicate helpers search or remove in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

namespace Devart.ReviewAssistant.Models
{
	public class ItemCollection<TItem> : Collection<TItem>
	{
		#region Fields

		/// <summary>
		/// Nesting depth of BeginUpdate calls; changes seen while it is above zero only set
		/// changedPending.
		/// </summary>
		private int updateCount;
		private bool changedPending;
		private EventHandler changed;

		#endregion

		#region Constructor

		public ItemCollection() : this(new List<TItem>()) { }

		public ItemCollection(IList<TItem> list) : base(list) { }

		#endregion

		#region Events

		public event EventHandler Changed
		{
			add
			{
				EventHandler handler = changed;
				EventHandler previousHandler;
				do
				{
					previousHandler = handler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(previousHandler, value);
					// Retries until no other thread replaced the delegate between the read and the
					// swap, so concurrent subscriptions are not lost.
					handler = Interlocked.CompareExchange(ref changed, newHandler, previousHandler);
				} while(handler != previousHandler);
			}
			remove
			{
				EventHandler handler = changed;
				EventHandler previousHandler;
				do
				{
					previousHandler = handler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(previousHandler, value);
					handler = Interlocked.CompareExchange(ref changed, newHandler, previousHandler);
				} while(handler != previousHandler);
			}
		}

		#endregion

		#region Methods

		public void BeginUpdate()
		{
			updateCount++;
		}

		public void EndUpdate()
		{
			updateCount--;
			// Example: BeginUpdate, Add, Add, EndUpdate raises Changed once; with a nested pair,
			// the inner EndUpdate keeps it pending and the outer one raises it.
			if(changedPending) { DoChange(); }
		}

		public void Assign(ItemCollection<TItem> sourceCollection, bool dontCloneItems)
		{
			DoAssign(sourceCollection, null, dontCloneItems);
		}

		public void Assign(ItemCollection<TItem> sourceCollection)
		{
			DoAssign(sourceCollection, null, false);
		}

		public void Assign(ItemCollection<TItem> sourceCollection, Action<TItem> additionalAssignments)
		{
			DoAssign(sourceCollection, additionalAssignments, false);
		}

		public int RemoveAll(Predicate<TItem> match)
		{
			if(match == null) { throw new ArgumentNullException("match"); }
			int removeCount = 0;
			// The index advances only when an item is kept, since RemoveAt shifts the next item
			// into slot i.
			for(int i = 0; i < Count; )
			{
				var item = this[i];
				if(match(item))
				{
					RemoveAt(i);
					removeCount++;
				}
				else i++;
			}
			return removeCount;
		}

		public int FindIndex(Predicate<TItem> match)
		{
			if(match == null) { throw new ArgumentNullException("match"); }
			for(int i = 0; i < Count; i++)
			{
				var item = this[i];
				if(match(item)) return i;
			}
			return -1;
		}

		public TItem Find(Predicate<TItem> match)
		{
			var index = FindIndex(match);
			// A miss returns default(TItem), which cannot be told apart from a stored default
			// value.
			return index < 0 ? default(TItem) : this[index];
		}

		#endregion

		#region Virtual Methods

		protected override void ClearItems()
		{
			base.ClearItems();
			DoChange();
		}

		protected override void InsertItem(int index, TItem item)
		{
			base.InsertItem(index, item);
			DoChange();
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			DoChange();
		}

		protected override void SetItem(int index, TItem item)
		{
			base.SetItem(index, item);
			DoChange();
		}

		#endregion

		#region Merge

		private void DoAssign(ItemCollection<TItem> sourceCollection, Action<TItem> additionalAssignments, bool dontCloneItems)
		{
			this.BeginUpdate();
			try
			{
				// Clear and every Add happen inside one update, so listeners see a single Changed
				// after the copy.
				this.Clear();
				TItem item;
				foreach(var obj in sourceCollection)
				{
					// полноценное копирование объекта производить только для тех типов моделей, которые реализуют интерфейс ICloneable
					if(dontCloneItems)
						item = obj;
					else
						item = (TItem)((ICloneable)obj).Clone();
					// The hook runs on the clone, or on the shared item when cloning is off,
					// before it is added.
					if(additionalAssignments != null) additionalAssignments(item);
					this.Add(item);
				}
			}
			finally
			{
				this.EndUpdate();
			}
		}

		private void DoChange()
		{
			this.changedPending = (this.updateCount != 0);
			if(!this.changedPending && this.changed != null)
			{
				changed(this, EventArgs.Empty);
			}
		}

		#endregion
	}
}
