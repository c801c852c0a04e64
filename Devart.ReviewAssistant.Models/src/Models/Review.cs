using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
	/// <summary>
	/// A code review: title, status, author, moderator and project, with its repositories and
	/// participants. The collections are not data members: the contract carries them as separate
	/// arrays (ReviewInfo) and the store links them here.
	/// </summary>
	[DataContract]
	public class Review : ModelBase<Review>, IGuidItem, IRowInfoItem, IStorageContextHolder
	{
		/// <summary>
		/// The fields hold only values; the Id and other setters below raise a change only when the
		/// value really differs.
		/// </summary>
		private Guid _id;
		/// <summary>
		/// -1 until a number is assigned, so a new review can be told from one that has one.
		/// </summary>
		private int _numericId = -1;
		private string _title;
		private ReviewStatus _status;
		private Guid _authorId;
		private Guid? _moderatorId;
		private Guid _projectId;
		private RowInfo _rowInfo;
		private bool _isDeleted;

		private IStorageContext context;
		private ItemCollection<ReviewRepository> _repositories;
		private ItemCollection<Reviewer> _reviewers;
		private ItemCollection<ReviewAssignee> _assignees;
		private WatcherCollection _watchers;

		public Review()
		{
			// RowInfo and the collections must exist before any setter runs; deserialization
			// reaches the same setup through OnDeserializing.
			OnCreatedInternal();
		}

		public IStorageContext Context
		{
			get
			{
				// Author, Moderator and Project read through here, so they throw until the store
				// sets the context.
				if (this.context == null)
					throw new InvalidOperationException(ErrorMessages.ContextNotSet);
				return this.context;
			}
			set { this.context = value; }
		}

		[DataMember]
		public Guid Id
		{
			get { return _id; }
			set
			{
				if (_id != value)
				{
					// EndUpdate sits in finally so an exception from OnChange still closes the
					// update; every setter below follows this pattern.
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
		public string Title
		{
			get { return _title; }
			set
			{
				if (_title != value)
				{
					BeginUpdate();
					try
					{
						_title = value;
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
		public ReviewStatus Status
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
		public Guid? ModeratorId
		{
			get { return _moderatorId; }
			set
			{
				if (_moderatorId != value)
				{
					BeginUpdate();
					try
					{
						_moderatorId = value;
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
						// The old RowInfo is unhooked so its later edits no longer mark this
						// review changed; the new one is hooked so edits inside it do.
						if (_rowInfo != null)
							_rowInfo.Changed.RemoveHandler(this, ComplexTypeValuesChanged);
						_rowInfo = value;
						if (_rowInfo != null)
							_rowInfo.Changed.AddHandler(this, ComplexTypeValuesChanged);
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

		public User Author
		{
			get { return Context.Users.GetItemById(AuthorId); }
			set
			{
				// AuthorId is not nullable, so a null author is rejected; Moderator below accepts
				// null and clears the id.
				if (value == null)
					throw new ArgumentNullException();
				AuthorId = value.Id;
			}
		}

		public User Moderator
		{
			// The cast holds because the null case is handled first.
			get { return ModeratorId == null ? null : Context.Users.GetItemById((Guid)ModeratorId); }
			set { ModeratorId = value == null ? (Guid?)null : value.Id; }
		}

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

		public ItemCollection<ReviewRepository> Repositories
		{
			get { return _repositories; }
		}

		public ItemCollection<Reviewer> Reviewers
		{
			get { return _reviewers; }
		}

		public ItemCollection<ReviewAssignee> Assignees
		{
			get { return _assignees; }
		}

		public WatcherCollection Watchers
		{
			get { return _watchers; }
		}

		/// <summary>
		/// Data contract deserialization runs no constructor, so the defaults are set up here.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context)
		{
			OnCreatedInternal();
		}

		/// <summary>
		/// The collections are copied after the scalar values, so the children are re-parented to
		/// this instance.
		/// </summary>
		protected override void OnAssigned(Review obj)
		{
			base.OnAssigned(obj);

			Repositories.Assign(obj.Repositories, repository => { repository.Review = this; });
			Reviewers.Assign(obj.Reviewers, reviewer => { reviewer.Review = this; });
			Assignees.Assign(obj.Assignees, assignee => { assignee.Review = this; });
			Watchers.Assign(obj.Watchers, watcher => { watcher.Review = this; });
		}

		protected override void AssignInternal(Review obj)
		{
			// Assigning by property raises a change for each value that differs.
			Id = obj.Id;
			NumericId = obj.NumericId;
			Title = obj.Title;
			Status = obj.Status;
			AuthorId = obj.AuthorId;
			ModeratorId = obj.ModeratorId;
			ProjectId = obj.ProjectId;
			// Copies into the existing RowInfo instead of replacing it, so the Changed handler
			// hooked at creation stays attached.
			RowInfo.Assign(obj.RowInfo);
			IsDeleted = obj.IsDeleted;
		}

		private void OnCreatedInternal()
		{
			// The field is set directly, so the handler is hooked here by hand and no change is
			// raised at creation.
			_rowInfo = new RowInfo();
			_rowInfo.Changed.AddHandler(this, ComplexTypeValuesChanged);
			_repositories = new ItemCollection<ReviewRepository>();
			_reviewers = new ItemCollection<Reviewer>();
			_assignees = new ItemCollection<ReviewAssignee>();
			_watchers = new WatcherCollection();
		}

		/// <summary>
		/// An edit inside RowInfo counts as an edit of the review.
		/// </summary>
		private void ComplexTypeValuesChanged(object sender, EventArgs e)
		{
			OnChange();
		}
	}
}
