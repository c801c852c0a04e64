using System;
using System.Collections.Generic;
using System.Linq;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Which reviews, comments and files the user has read, kept in the unread options. A read
    /// state holds the stamp of the item at the time it was read, so a later change makes the item
    /// unread again. Changes are raised with the ids of the items, once per outermost update.
    /// </summary>
    public class UnreadTracker
    {
        private static readonly UnreadTracker instance = new UnreadTracker();
        private readonly WeakParamEvent<HashSet<Guid>> changed;
        private readonly HashSet<Guid> changedIds = new HashSet<Guid>();
        private int updateCount;
        private bool changesReceived;
        private bool receivedWithoutConflict = true;

        private UnreadTracker()
        {
            changed = new WeakParamEvent<HashSet<Guid>>(this);
            Reviews = new ReviewReadStates(this);
            Comments = new CommentReadStates(this);
            FileItems = new FileItemReadStates(this);
        }

        public static UnreadTracker Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Raised after read states came from another instance of the add-in; false when a local
        /// state newer than the one received was kept.
        /// </summary>
        public event ParamEventHandler<bool> ChangesReceived;

        public WeakParamEvent<HashSet<Guid>> Changed
        {
            get { return changed; }
        }

        public ReviewReadStates Reviews { get; private set; }

        public CommentReadStates Comments { get; private set; }

        public FileItemReadStates FileItems { get; private set; }

        private static UnreadOptions Options
        {
            get { return ReviewAssistantOptions.Instance.UnreadOptions; }
        }

        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            updateCount--;
            Flush();
        }

        public int GetTotalCommentCount(CommentParentId parentId)
        {
            return GetComments(parentId).Count();
        }

        public int GetUnreadCommentCount(CommentParentId parentId)
        {
            return GetComments(parentId).Count(comment => !Comments.IsRead(comment.Id));
        }

        private static IEnumerable<Comment> GetComments(CommentParentId parentId)
        {
            return ChangeContexts.Comments.Items.Where(comment => !comment.IsDeleted && CommentParentId.FromComment(comment) == parentId);
        }

        private void OnChanged(Guid id)
        {
            changedIds.Add(id);
            Flush();
        }

        private void OnReceived(bool withoutConflict)
        {
            changesReceived = true;
            receivedWithoutConflict &= withoutConflict;
        }

        private void Flush()
        {
            if (updateCount != 0)
                return;

            if (changedIds.Count > 0)
            {
                var ids = new HashSet<Guid>(changedIds);
                changedIds.Clear();
                changed.Invoke(ParamEventArgs.From(ids));
            }

            if (changesReceived)
            {
                bool withoutConflict = receivedWithoutConflict;
                changesReceived = false;
                receivedWithoutConflict = true;
                if (ChangesReceived != null)
                    ChangesReceived(this, ParamEventArgs.From(withoutConflict));
            }
        }

        /// <summary>
        /// Takes a state received from another instance unless the local one is newer.
        /// </summary>
        private void Synchronize<TKey, TStamp>(UnreadOptions.Items<TKey, TStamp> items, TKey key, TStamp received, Func<TStamp, TStamp, bool> isNewer)
            where TStamp : class, IEquatable<TStamp>
        {
            TStamp local;
            if (received != null && items.TryGetValue(key, out local) && isNewer(local, received))
            {
                OnReceived(false);
                return;
            }

            if (received == null)
                items.RemoveValue(key);
            else
                items.SetValue(key, received);
            OnReceived(true);
        }

        /// <summary>
        /// A review is read when it was marked read at its last modification or later.
        /// </summary>
        public class ReviewReadStates
        {
            private readonly UnreadTracker tracker;

            internal ReviewReadStates(UnreadTracker tracker)
            {
                this.tracker = tracker;
            }

            public bool IsRead(Guid reviewId)
            {
                ItemReadState<DateTime> state;
                if (!Options.Reviews.TryGetValue(reviewId, out state) || state.ReadState == ReadState.IsUnread)
                    return false;
                Review review = ChangeContexts.Reviews.GetItemById(reviewId);
                return review == null || state.Stamp >= review.RowInfo.Modified;
            }

            public void MarkAsRead(Guid reviewId)
            {
                SetState(reviewId, ReadState.IsRead);
            }

            public void MarkAsUnread(Guid reviewId)
            {
                SetState(reviewId, ReadState.IsUnread);
            }

            public void SynchronizeReadState(Guid reviewId, ItemReadState<DateTime> state)
            {
                tracker.Synchronize(Options.Reviews, reviewId, state, (local, received) => local.Stamp > received.Stamp);
                tracker.OnChanged(reviewId);
            }

            private void SetState(Guid reviewId, ReadState readState)
            {
                Review review = ChangeContexts.Reviews.GetItemById(reviewId);
                Options.Reviews.SetValue(reviewId, new ItemReadState<DateTime>
                {
                    Stamp = review == null ? DateTime.MinValue : review.RowInfo.Modified,
                    ReadState = readState
                });
                tracker.OnChanged(reviewId);
            }
        }

        /// <summary>
        /// A comment is read when it was marked read at the last change of its text and of its
        /// replies, or later.
        /// </summary>
        public class CommentReadStates
        {
            private readonly UnreadTracker tracker;

            internal CommentReadStates(UnreadTracker tracker)
            {
                this.tracker = tracker;
            }

            public bool IsRead(Guid commentId)
            {
                ItemReadState<DatePair> state;
                if (!Options.Comments.TryGetValue(commentId, out state) || state.ReadState == ReadState.IsUnread)
                    return false;
                DatePair current = GetStamp(commentId);
                return state.Stamp.Date1 >= current.Date1 && state.Stamp.Date2 >= current.Date2;
            }

            public void MarkAsRead(Guid commentId)
            {
                SetState(commentId, ReadState.IsRead);
            }

            public void MarkAsUnread(Guid commentId)
            {
                SetState(commentId, ReadState.IsUnread);
            }

            public void SynchronizeReadState(Guid commentId, ItemReadState<DatePair> state)
            {
                tracker.Synchronize(Options.Comments, commentId, state,
                    (local, received) => local.Stamp.Date1 > received.Stamp.Date1 || local.Stamp.Date2 > received.Stamp.Date2);
                tracker.OnChanged(commentId);
            }

            private void SetState(Guid commentId, ReadState readState)
            {
                Options.Comments.SetValue(commentId, new ItemReadState<DatePair> { Stamp = GetStamp(commentId), ReadState = readState });
                tracker.OnChanged(commentId);
            }

            /// <summary>
            /// The time of the comment and the time of its latest reply.
            /// </summary>
            private static DatePair GetStamp(Guid commentId)
            {
                var stamp = new DatePair { Date1 = DateTime.MinValue, Date2 = DateTime.MinValue };
                Comment comment = ChangeContexts.Comments.GetItemById(commentId);
                if (comment != null)
                    stamp.Date1 = comment.RowInfo.Modified;
                foreach (Reply reply in ChangeContexts.Replies.GetReplies(commentId))
                {
                    if (reply.RowInfo.Modified > stamp.Date2)
                        stamp.Date2 = reply.RowInfo.Modified;
                }
                return stamp;
            }
        }

        /// <summary>
        /// A file of a review is read when it was marked read in its latest edition and revisions.
        /// </summary>
        public class FileItemReadStates
        {
            private readonly UnreadTracker tracker;

            internal FileItemReadStates(UnreadTracker tracker)
            {
                this.tracker = tracker;
            }

            /// <param name="editionNo">The edition the file was read in; -1 when it never was.</param>
            public bool IsRead(FileItem fileItem, out int editionNo)
            {
                FileItemStamp stamp;
                if (!Options.FileItems.TryGetValue(GetKey(fileItem), out stamp))
                {
                    editionNo = -1;
                    return false;
                }

                editionNo = stamp.EditionNo;
                FileItemStamp current = GetStamp(fileItem);
                return stamp.EditionNo > current.EditionNo || stamp.Equals(current);
            }

            public void MarkAsRead(FileItem fileItem)
            {
                FileItemKey key = GetKey(fileItem);
                Options.FileItems.SetValue(key, GetStamp(fileItem));
                tracker.OnChanged(key.ReviewRepositoryId);
            }

            public void MarkAsUnread(FileItem fileItem)
            {
                FileItemKey key = GetKey(fileItem);
                Options.FileItems.RemoveValue(key);
                tracker.OnChanged(key.ReviewRepositoryId);
            }

            public void SynchronizeReadState(FileItemKey key, FileItemStamp stamp)
            {
                tracker.Synchronize(Options.FileItems, key, stamp, (local, received) => local.EditionNo > received.EditionNo);
                tracker.OnChanged(key.ReviewRepositoryId);
            }

            private static FileItemKey GetKey(FileItem fileItem)
            {
                return new FileItemKey(fileItem.RelativePath.ToUpperInvariant().GetHashCode(), fileItem.ReviewEdition.ReviewRepositoryId);
            }

            private static FileItemStamp GetStamp(FileItem fileItem)
            {
                ReviewEdition edition = fileItem.ReviewEdition;
                return new FileItemStamp
                {
                    EditionNo = edition.EditionNo,
                    RevisionHash = edition.Revisions == null ? 0 : edition.Revisions.ToString().GetHashCode()
                };
            }
        }
    }
}
