/*
 * CommentPosition records where a comment is anchored: the comment id, a revision, a relative
 * path, serialized code snap text and a RowInfo. Each data member setter wraps its change in
 * BeginUpdate and EndUpdate and calls OnChange, and changes inside the nested RowInfo reach
 * OnChange through a handler. Comment and Repository are looked up through a storage context,
 * which must be assigned before they are read. CommentPositions groups positions by comment id and
 * supports adding, removing, copying and merging them by revision.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
    /// <summary>
    /// Where a comment sits in one file revision. The position itself is kept as CodeSnap text in
    /// CodeSnapEx.
    /// </summary>
    [DataContract]
    public class CommentPosition : ModelBase<CommentPosition>, IStorageContextHolder
    {
        private Guid _сommentId;
        private string _revision;
        private string _relativePath;
        private string _codeSnapEx;
        private RowInfo _rowInfo;

        /// <summary>
        /// Set through Context; until it is set, reading Context, and so also Comment and
        /// Repository, throws InvalidOperationException.
        /// </summary>
        private IStorageContext context;

        public CommentPosition()
        {
            OnCreatedInternal();
        }
        public IStorageContext Context
        {
            get
            {
                if (this.context == null)
                {
                    throw new InvalidOperationException(ErrorMessages.ContextNotSet);
                }
                return this.context;
            }
            set
            {
                this.context = value;
            }
        }

        [DataMember]
        public Guid CommentId
        {
            get { return _сommentId; }
            set
            {
                // Assigning the value already held does nothing, so no change is reported.
                if (_сommentId != value)
                {
                    // EndUpdate sits in finally, so each BeginUpdate is matched even when OnChange
                    // throws.
                    BeginUpdate();
                    try
                    {
                        _сommentId = value;
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        [DataMember]
        public string Revision
        {
            get { return _revision; }
            set
            {
                // Strings are compared by value, so assigning an equal copy raises no change.
                if (_revision != value)
                {
                    BeginUpdate();
                    try
                    {
                        _revision = value;
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        [DataMember]
        public string RelativePath
        {
            get { return _relativePath; }
            set
            {
                if (_relativePath != value)
                {
                    BeginUpdate();
                    try
                    {
                        _relativePath = value;
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        [DataMember]
        public string CodeSnapEx
        {
            get { return _codeSnapEx; }
            set
            {
                if (_codeSnapEx != value)
                {
                    BeginUpdate();
                    try
                    {
                        _codeSnapEx = value;
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        [DataMember]
        public RowInfo RowInfo
        {
            get { return _rowInfo; }
            set
            {
                if (_rowInfo != value)
                {
                    BeginUpdate();
                    try
                    {
                        // The handler is taken off the old RowInfo before it is replaced, so an
                        // object this position no longer holds cannot keep reporting changes to
                        // it.
                        if (_rowInfo != null)
                        {
                            _rowInfo.Changed.RemoveHandler(this, ComplexTypeValuesChanged);
                        }
                        _rowInfo = value;
                        // A null RowInfo is stored without a handler.
                        if (_rowInfo != null)
                        {
                            _rowInfo.Changed.AddHandler(this, ComplexTypeValuesChanged);
                        }
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Each read parses CodeSnapEx into a new CodeSnap, so changes made to the returned object
        /// are not stored. Setting null throws.
        /// </summary>
        public CodeSnap CodeSnap
        {
            get { return new CodeSnap(CodeSnapEx); }
            set { this.CodeSnapEx = value.ToString(); }
        }

        public Comment Comment
        {
            // Looks the comment up by CommentId in the context's comment collection on every read.
            get { return Context.Comments.GetItemById(CommentId); }
        }

        public Repository Repository
        {
            get
            {
                // Comment is read twice here, so the lookup runs twice when it finds a comment.
                if (this.Comment == null)
                    return null;
                return this.Comment.Repository;
            }
        }

        /// <summary>
        /// Runs before members are deserialized, because constructors are skipped during
        /// deserialization.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            // Creates the default RowInfo with its handler; if the deserializer then sets RowInfo
            // through its setter, the handler is moved from this default instance to the new one.
            OnCreatedInternal();
        }

        /// <summary>
        /// Copies through the setters, so each differing value raises its own change. RowInfo is
        /// copied into the existing instance with Assign instead of swapping the reference, so the
        /// handler set up at creation stays attached.
        /// </summary>
        protected override void AssignInternal(CommentPosition obj)
        {
            CommentId = obj.CommentId;
            Revision = obj.Revision;
            RelativePath = obj.RelativePath;
            CodeSnapEx = obj.CodeSnapEx;
            RowInfo.Assign(obj.RowInfo);
        }

        private void OnCreatedInternal()
        {
            // Shared by the constructor and OnDeserializing, so a RowInfo is in place whichever
            // way the object is created.
            _rowInfo = new RowInfo();
            _rowInfo.Changed.AddHandler(this, ComplexTypeValuesChanged);
        }

        /// <summary>
        /// A change inside RowInfo is reported as a change of this position.
        /// </summary>
        private void ComplexTypeValuesChanged(object sender, EventArgs e)
        {
            OnChange();
        }
    }

    /// <summary>
    /// Positions grouped by comment id.
    /// </summary>
    public class CommentPositions : Dictionary<Guid, List<CommentPosition>>
    {
        public CommentPositions()
        {
        }

        /// <summary>
        /// Copies each list, but the CommentPosition objects are shared with the source. Throws on
        /// an id this set already holds.
        /// </summary>
        public void Assign(CommentPositions positions)
        {
            // Entries are added one at a time, so when a duplicate id throws, the entries copied
            // before it stay in this set.
            foreach (var item in positions)
            {
                List<CommentPosition> newValue = new List<CommentPosition>(item.Value);
                this.Add(item.Key, newValue);
            }
        }

        public void Remove(CommentPosition position)
        {
            List<CommentPosition> list;
            // A position whose comment id has no list is ignored, and List.Remove drops only the
            // first matching entry.
            if (this.TryGetValue(position.CommentId, out list))
            {
                list.Remove(position);
                // An id whose list becomes empty is dropped, so no key is left with an empty list.
                if (list.Count == 0)
                    this.Remove(position.CommentId);
            }
        }

        public void Add(CommentPosition position)
        {
            List<CommentPosition> list;
            // The list is created on first use; adding the same position twice stores it twice.
            if (!this.TryGetValue(position.CommentId, out list))
            {
                list = new List<CommentPosition>();
                this.Add(position.CommentId, list);
            }
            list.Add(position);
        }

        /// <summary>
        /// Replaces an existing position that has the same revision, treating null as empty, and
        /// appends new revisions. If the comment id is new, the given list is stored as it is, not
        /// copied.
        /// </summary>
        public void Merge(Guid commentId, List<CommentPosition> newPositions)
        {
            List<CommentPosition> oldPositions;
            if (this.TryGetValue(commentId, out oldPositions))
            {
                // For example, old revisions [A, B, A] give the index A to 2 and B to 1; merging
                // new [A', C], where A' has revision A, gives [A, B, A', C].
                Dictionary<string, int> revisionIndex = new Dictionary<string, int>();
                for (int i = 0; i < oldPositions.Count; i++)
                {
                    // When several old positions share a revision, the last index wins, so only
                    // that one is replaced.
                    revisionIndex[oldPositions[i].Revision ?? string.Empty] = i;
                }

                int index;
                foreach (var item in newPositions)
                {
                    if (revisionIndex.TryGetValue(item.Revision ?? string.Empty, out index))
                    {
                        oldPositions[index] = item;
                    }
                    else
                    {
                        // Appended items are not added to revisionIndex, so two new items with the
                        // same unseen revision are both appended.
                        oldPositions.Add(item);
                    }
                }
            }
            else
            {
                this.Add(commentId, newPositions);
            }
        }
    }
}
