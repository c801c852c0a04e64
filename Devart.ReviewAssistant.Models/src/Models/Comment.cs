/*
 * Models a review comment as a set of data-contract members with change tracking. Every
 * data-member setter ignores an equal value; otherwise it brackets the assignment and OnChange
 * between BeginUpdate and EndUpdate from ModelBase. Each comment owns a RowInfo instance whose
 * Changed event is forwarded to OnChange, so edits inside it count as changes of the comment.
 * Navigation properties such as Author, Project and Review resolve stored ids through the
 * IStorageContext set on Context, which must be assigned before they are read. AssignInternal
 * copies the data members from another comment through the same setters.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
    [DataContract]
    public class Comment : ModelBase<Comment>, IGuidItem, IRowInfoItem, IStorageContextHolder
    {
        private Guid _id;
        private CommentStatus _status;
        private string _text;
        private RowInfo _rowInfo;
        private bool _isDeleted;
        private Guid _projectId;
        private Guid _authorId;
        private Guid? _assigneeId;
        private Guid? _reviewId;
        private bool _hasDefect;
        private Guid? _repositoryId;
        /// <summary>
        /// Starts at -1 for instances made through the constructor; DataContractSerializer skips
        /// field initializers, so this starting value is not applied on deserialization.
        /// </summary>
        private int _numericId = -1;
        private string _revision;

        /// <summary>
        /// Not a data member, so it is not serialized; it has to be set on any new or deserialized
        /// instance before navigation properties are used.
        /// </summary>
        private IStorageContext context;

        /// <summary>
        /// Creates the owned RowInfo and subscribes to it. OnDeserializing repeats this step
        /// because DataContractSerializer does not run constructors.
        /// </summary>
        public Comment()
        {
            OnCreatedInternal();
        }
        /// <summary>
        /// Reading throws InvalidOperationException while the context is unset, so Author, Project
        /// and the other lookups fail at this point instead of dereferencing null.
        /// </summary>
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
        public Guid Id
        {
            get { return _id; }
            // The equality check keeps a repeated assignment from calling OnChange. The
            // try/finally makes EndUpdate run even if OnChange throws, so BeginUpdate and
            // EndUpdate calls stay paired. The other data-member setters below follow the same
            // pattern.
            set
            {
                if (_id != value)
                {
                    BeginUpdate();
                    try
                    {
                        _id = value;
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
        public CommentStatus Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    BeginUpdate();
                    try
                    {
                        _status = value;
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
        public string Text
        {
            get { return _text; }
            set
            {
                // String inequality compares content, so assigning an equal string taken from
                // another instance is not treated as a change.
                if (_text != value)
                {
                    BeginUpdate();
                    try
                    {
                        _text = value;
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
            // Moves the Changed subscription from the old RowInfo to the new one. Later edits of a
            // replaced RowInfo then no longer call OnChange on this comment, and setting null
            // leaves no subscription at all.
            set
            {
                if (_rowInfo != value)
                {
                    BeginUpdate();
                    try
                    {
                        if (_rowInfo != null)
                        {
                            _rowInfo.Changed.RemoveHandler(this, ComplexTypeValuesChanged);
                        }
                        _rowInfo = value;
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

        [DataMember]
        public bool IsDeleted
        {
            get { return _isDeleted; }
            set
            {
                if (_isDeleted != value)
                {
                    BeginUpdate();
                    try
                    {
                        _isDeleted = value;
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
        public Guid ProjectId
        {
            get { return _projectId; }
            set
            {
                if (_projectId != value)
                {
                    BeginUpdate();
                    try
                    {
                        _projectId = value;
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
        public Guid AuthorId
        {
            get { return _authorId; }
            set
            {
                if (_authorId != value)
                {
                    BeginUpdate();
                    try
                    {
                        _authorId = value;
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
        public Guid? AssigneeId
        {
            get { return _assigneeId; }
            set
            {
                // For nullable ids the lifted operator treats null and null as equal, and null and
                // any Guid as different. Clearing an id and setting one therefore both count as
                // changes.
                if (_assigneeId != value)
                {
                    BeginUpdate();
                    try
                    {
                        _assigneeId = value;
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
        public Guid? ReviewId
        {
            get { return _reviewId; }
            set
            {
                if (_reviewId != value)
                {
                    BeginUpdate();
                    try
                    {
                        _reviewId = value;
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
        public bool HasDefect
        {
            get { return _hasDefect; }
            set
            {
                if (_hasDefect != value)
                {
                    BeginUpdate();
                    try
                    {
                        _hasDefect = value;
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
        public Guid? RepositoryId
        {
            get { return _repositoryId; }
            set
            {
                if (_repositoryId != value)
                {
                    BeginUpdate();
                    try
                    {
                        _repositoryId = value;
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
        public int NumericId
        {
            get { return _numericId; }
            set
            {
                if (_numericId != value)
                {
                    BeginUpdate();
                    try
                    {
                        _numericId = value;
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

        /// <summary>
        /// Combines two members into one value. The cast keeps the underlying number of Status, and
        /// the HasDefect flag is OR-ed in only when HasDefect is true.
        /// </summary>
        public CommentStatusWithDefect StatusWithDefect
        {
            get
            {
                CommentStatusWithDefect result = (CommentStatusWithDefect)Status;
                if (HasDefect)
                {
                    result = result | CommentStatusWithDefect.HasDefect;
                }
                return result;
            }
        }

        /// <summary>
        /// Looks the user up through Context on every read, so it throws while Context is unset.
        /// The setter refuses null because only the id is stored and AuthorId is a non-nullable
        /// Guid.
        /// </summary>
        public User Author
        {
            get { return Context.Users.GetItemById(AuthorId); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                AuthorId = value.Id;
            }
        }

        /// <summary>
        /// A null AssigneeId returns null without touching Context, so an unassigned comment can be
        /// read without a context; assigning null clears the id.
        /// </summary>
        public User Assignee
        {
            get
            {
                if (AssigneeId == null)
                {
                    return null;
                }
                else
                {
                    return Context.Users.GetItemById((Guid)AssigneeId);
                }
            }
            set { AssigneeId = value == null ? (Guid?)null : value.Id; }
        }

        /// <summary>
        /// Like Author, it requires Context on read and rejects null on write, since ProjectId
        /// can't hold null.
        /// </summary>
        public Project Project
        {
            get { return Context.Projects.GetItemById(ProjectId); }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                ProjectId = value.Id;
            }
        }

        /// <summary>
        /// Follows the same pattern as Assignee: a null id gives null, and assigning null clears
        /// RepositoryId. Review below works the same way.
        /// </summary>
        public Repository Repository
        {
            get
            {
                if (RepositoryId == null)
                    return null;
                return Context.Repositories.GetItemById((Guid)RepositoryId);
            }
            set { RepositoryId = value == null ? (Guid?)null : value.Id; }
        }

        public Review Review
        {
            get
            {
                if (ReviewId == null)
                    return null;
                return Context.Reviews.GetItemById((Guid)ReviewId);
            }
            set { ReviewId = value == null ? (Guid?)null : value.Id; }
        }

        /// <summary>
        /// Runs before members are read during deserialization and recreates the RowInfo and the
        /// Changed subscription that the skipped constructor would have set up. When the serializer
        /// then sets RowInfo through its setter, the subscription moves to the deserialized
        /// instance.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            OnCreatedInternal();
        }

        /// <summary>
        /// Copies through the public setters, so each member that differs calls OnChange within its
        /// own BeginUpdate/EndUpdate bracket. RowInfo is filled in place with Assign instead of
        /// being replaced, which keeps the existing subscription. Context is not copied.
        /// </summary>
        protected override void AssignInternal(Comment obj)
        {
            Id = obj.Id;
            Status = obj.Status;
            Text = obj.Text;
            RowInfo.Assign(obj.RowInfo);
            IsDeleted = obj.IsDeleted;
            ProjectId = obj.ProjectId;
            AuthorId = obj.AuthorId;
            AssigneeId = obj.AssigneeId;
            ReviewId = obj.ReviewId;
            HasDefect = obj.HasDefect;
            RepositoryId = obj.RepositoryId;
            NumericId = obj.NumericId;
            Revision = obj.Revision;
        }

        /// <summary>
        /// Shared by the constructor and OnDeserializing. It writes the field directly and bypasses
        /// the RowInfo setter, so no OnChange is raised while the object is being created.
        /// </summary>
        private void OnCreatedInternal()
        {
            _rowInfo = new RowInfo();
            _rowInfo.Changed.AddHandler(this, ComplexTypeValuesChanged);
        }

        /// <summary>
        /// Forwards any change reported by the owned RowInfo as a change of the comment itself.
        /// </summary>
        private void ComplexTypeValuesChanged(object sender, EventArgs e)
        {
            OnChange();
        }
    }
}
