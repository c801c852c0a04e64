/*
 * Keeps a list of model items together with a dictionary from each item's Id to the item, updating
 * the dictionary in every insert, remove, replace and clear so lookups by Id avoid a scan.
 */
using System;
using System.Collections.Generic;

namespace Devart.ReviewAssistant.Models
{
	public class GuidItemCollection<TItem> : ItemCollection<TItem> where TItem : ModelBase<TItem>, IRowInfoItem, new()
	{
		#region Fields

		private readonly Dictionary<Guid, TItem> itemsMap;

		#endregion

		#region Constructor

		public GuidItemCollection() : this(new List<TItem>()) { }

		public GuidItemCollection(IList<TItem> list) : base(list)
		{
			this.itemsMap = new Dictionary<Guid, TItem>();
			foreach(var item in list)
			{
				// The indexer lets a later item with a repeated Id overwrite an earlier one here,
				// unlike InsertItem.
				itemsMap[item.Id] = item;
			}
		}

		#endregion

		#region Methods

		public TItem GetItemById(Guid id)
		{
			TItem value;
			// An unknown id yields default(TItem), which is null for these reference-type models.
			itemsMap.TryGetValue(id, out value);
			return value;
		}

		public void RemoveItemById(Guid id)
		{
			TItem item;
			itemsMap.TryGetValue(id, out item);
			if(item != null)
			{
				Remove(item);
			}
		}

		public void AddRange(IEnumerable<TItem> items)
		{
			if(items == null) { throw new ArgumentNullException("items"); }
			// Batches the additions so Changed fires once at the end rather than per item.
			BeginUpdate();
			try
			{
				foreach(var item in items)
				{
					Add(item);
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		#endregion

		#region Virtual Methods

		protected override void ClearItems()
		{
			itemsMap.Clear();
			base.ClearItems();
		}

		protected override void InsertItem(int index, TItem item)
		{
			// Dictionary.Add throws on a duplicate Id before the list is touched, so the list
			// stays unchanged.
			itemsMap.Add(item.Id, item);
			base.InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			TItem item = this[index];
			itemsMap.Remove(item.Id);
			base.RemoveItem(index);
		}

		protected override void SetItem(int index, TItem item)
		{
			TItem itemAtIndex = this[index];
			itemsMap.Remove(itemAtIndex.Id);
			itemsMap.Add(item.Id, item);
			base.SetItem(index, item);
		}

		#endregion
	}
}
