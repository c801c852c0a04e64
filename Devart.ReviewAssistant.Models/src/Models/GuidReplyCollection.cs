/*
 * Groups replies by the comment they answer, keeping the id index and change batching of its base
 * collection.
 */
using System;
using System.Collections.Generic;

namespace Devart.ReviewAssistant.Models
{
	/// <summary>
	/// Adds a lazily built index of replies by CommentId, dropped on every insert, remove, replace
	/// or clear.
	/// </summary>
	public class GuidReplyCollection : GuidItemCollection<Reply>
	{
		#region Fields

		private Dictionary<Guid, List<Reply>> commentToReplyMap;

		#endregion

		#region Constructor

		public GuidReplyCollection()
		{
		}

		#endregion

		public Dictionary<Guid, List<Reply>> GetCommentToRepliesMap()
		{
			// The map is built once and shared: every caller gets the same dictionary and lists
			// until the next change discards it.
			if(commentToReplyMap == null)
			{
				var map = new Dictionary<Guid, List<Reply>>();
				foreach(var reply in this)
				{
					List<Reply> replies;
					if(!map.TryGetValue(reply.CommentId, out replies))
					{
						replies = new List<Reply>(1);
						map.Add(reply.CommentId, replies);
					}
					replies.Add(reply);
				}
				foreach(var replies in map.Values)
				{
					// Each comment's replies are ordered by RowInfo.Created, oldest first; e.g.
					// replies created at times 5 and 2 for one comment come back as [2, 5].
					replies.Sort((x, y) => x.RowInfo.Created.CompareTo(y.RowInfo.Created));
				}
				commentToReplyMap = map;
			}
			return commentToReplyMap;
		}

		#region Virtual Methods

		protected override void InsertItem(int index, Reply item)
		{
			base.InsertItem(index, item);
			// Dropped after the base call, so a base insert that throws on a duplicate Id leaves
			// the cached map in place.
			commentToReplyMap = null;
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			commentToReplyMap = null;
		}

		protected override void SetItem(int index, Reply item)
		{
			base.SetItem(index, item);
			commentToReplyMap = null;
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			commentToReplyMap = null;
		}

		#endregion
	}
}
