/*
 * Defines a serializable project model and the role checks that decide what each ProjectRole may
 * do. The project owns a RowInfo whose Changed event is forwarded into its own OnChange. It also
 * holds unserialized Users and Repositories collections, created in the constructor and again
 * before deserialization. Copying another project is split in two: AssignInternal copies scalar
 * values and the RowInfo contents, while OnAssigned, after calling the base, copies both
 * collections and attaches each new child to this project. In ProjectAccessHelper, Owner passes
 * every check. Member passes only the modify-reviews, modify-comments, modify-replies and
 * remove-own-replies checks, and any other role passes none.
 */
using System;
using System.Runtime.Serialization;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using System.ComponentModel;

namespace Devart.ReviewAssistant.Models
{
	[DataContract]
	public class Project : ModelBase<Project>, IGuidItem, IRowInfoItem, IStorageContextHolder
	{
		#region Constructors
		public Project()
		{
			OnCreatedInternal();
			
		}
		
#endregion
		#region Properties

		[DataMember]	
		public Guid Id
		{
			get
			{
				return _id;
			}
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
		Guid _id;
		
		[DataMember]	
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name != value)
				{
					BeginUpdate();
					try
					{
						_name = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}
		string _name = "New Project";
		
		[DataMember]	
		public RowInfo RowInfo
		{
			get
			{
				return _rowInfo;
			}
			set
			{
				// The comparison is by reference, so a different but equal RowInfo still replaces
				// the current one. The old instance's handler is removed first, so its later
				// changes no longer reach this project. Null is accepted and leaves no
				// subscription.
				if (!ReferenceEquals(_rowInfo, value))
				{
					BeginUpdate();
					try
					{
						if (_rowInfo != null)
						{
							_rowInfo.Changed.RemoveHandler<Project>(this, ComplexTypeValuesChanged);
						}
						_rowInfo = value;
						if (_rowInfo != null)
						{
							_rowInfo.Changed.AddHandler<Project>(this, ComplexTypeValuesChanged);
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
		RowInfo _rowInfo;
		
		[DataMember]	
		public bool IsDeleted
		{
			get
			{
				return _isDeleted;
			}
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
		bool _isDeleted;
		
		[DataMember]	
		public bool SimpleWorkflow
		{
			get
			{
				return _simpleWorkflow;
			}
			set
			{
				if (_simpleWorkflow != value)
				{
					BeginUpdate();
					try
					{
						_simpleWorkflow = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}
		bool _simpleWorkflow = false;
		
	[DataMember]	
		public string ExternalServerUrl
		{
			get
			{
				return _externalServerUrl;
			}
			set
			{
				if (_externalServerUrl != value)
				{
					BeginUpdate();
					try
					{
						_externalServerUrl = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}
		string _externalServerUrl;
		
		[DataMember]	
		public string ExternalProjectId
		{
			get
			{
				return _externalProjectId;
			}
			set
			{
				if (_externalProjectId != value)
				{
					BeginUpdate();
					try
					{
						_externalProjectId = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}
		string _externalProjectId;
		
		[DataMember]	
		public bool AllowReviewWithoutReviewers
		{
			get
			{
				return _allowReviewWithoutReviewers;
			}
			set
			{
				if (_allowReviewWithoutReviewers != value)
				{
					BeginUpdate();
					try
					{
						_allowReviewWithoutReviewers = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}
		bool _allowReviewWithoutReviewers;
		[DataMember]	
		public bool IsReadOnly { get; set; }
		public IStorageContext Context
		{
			// Throws InvalidOperationException with ContextMustBeAssigned instead of returning
			// null. The setter accepts null, so clearing the context makes later reads fail.
			get
			{	if (_context == null)
					throw new InvalidOperationException(Devart.ReviewAssistant.Common.ErrorMessages.ContextMustBeAssigned);
				return _context;
			}
			set
			{
				_context = value;
			}
		}
		IStorageContext _context;
		/// <summary>
		/// There is no setter; the only instance is the one OnCreated makes, and callers fill it in
		/// place.
		/// </summary>
		public ProjectUserCollection Users
		{
			get
			{
				return _users;
			}
		}
		ProjectUserCollection _users;
		
		public RepositoryCollection Repositories
		{
			get
			{
				return _repositories;
			}
		}
		RepositoryCollection _repositories;
		#endregion

		#region Methods
		
		/// <summary>
		/// Data contract deserialization does not run the constructor. This recreates the
		/// subscribed RowInfo and both collections before members are read; without it they would
		/// be null.
		/// </summary>
		[OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			OnCreatedInternal();
		}
		protected override void OnAssigned(Project obj)
		{
			base.OnAssigned(obj);

			// The callback sets each copied child's Project to this instance, and the child's
			// Project setter in turn sets its ProjectId to this project's Id.
			Users.Assign(obj.Users, newUser => { newUser.Project = this; });
			Repositories.Assign(obj.Repositories, newRepository => { newRepository.Project = this; });
		}
		protected override void AssignInternal(Project obj)
		{
			Id = obj.Id;
			Name = obj.Name;
			// Copies into the existing RowInfo rather than replacing it, so the Changed
			// subscription made in OnCreatedInternal stays attached. This needs RowInfo to be
			// non-null.
			RowInfo.Assign(obj.RowInfo);
			this.IsDeleted = obj.IsDeleted;
			this.SimpleWorkflow = obj.SimpleWorkflow;
			this.ExternalServerUrl = obj.ExternalServerUrl;
			this.ExternalProjectId = obj.ExternalProjectId;
			this.AllowReviewWithoutReviewers =  obj.AllowReviewWithoutReviewers;
		}
		
		#region Complex Type Values

		private void OnCreated()
		{
			_users=new ProjectUserCollection();
			_repositories=new RepositoryCollection();
		}
		
		/// <summary>
		/// Shared by the constructor and OnDeserializing, so both paths end with a subscribed
		/// RowInfo and fresh, empty collections.
		/// </summary>
		private void OnCreatedInternal()
		{			_rowInfo = new RowInfo();
			_rowInfo.Changed.AddHandler<Project>(this, ComplexTypeValuesChanged);
			
			OnCreated();
		}

		private void ComplexTypeValuesChanged(object sender, EventArgs e)
		{
			OnChange();
		}

		#endregion
        #endregion
	}

	public static class ProjectAccessHelper
	{
		public static bool CanModifyProject(this ProjectRole role)
		{
			// Each check builds its own list of allowed roles. For example, ProjectRole.Member
			// gives false here because the list holds only Owner.
			return Contains(role, new[] { ProjectRole.Owner });
		}

		public static bool CanModifyReviews(this ProjectRole role)
		{
			return Contains(role, new[] { ProjectRole.Owner, ProjectRole.Member });
		}

		public static bool CanRemoveAnyReview(this ProjectRole role)
		{
			return Contains(role, new[] { ProjectRole.Owner });
		}

		public static bool CanModifyComments(this ProjectRole role)
		{
			return Contains(role, new[] { ProjectRole.Owner, ProjectRole.Member });
		}

		public static bool CanRemoveAnyComment(this ProjectRole role)
		{
			return Contains(role, new[] { ProjectRole.Owner });
		}

		public static bool CanModifyReplies(this ProjectRole role)
		{
			return Contains(role, new[] { ProjectRole.Owner, ProjectRole.Member });
		}

		public static bool CanRemoveOwnReplies(this ProjectRole role)
		{
			return Contains(role, new[] { ProjectRole.Owner, ProjectRole.Member });
		}

		public static bool CanModifyAnyReply(this ProjectRole role)
		{
			return Contains(role, new[] { ProjectRole.Owner });
		}

		public static bool CanRemoveAnyReply(this ProjectRole role)
		{
			return Contains(role, new[] { ProjectRole.Owner });
		}

		/// <summary>
		/// True only if role appears in roles. An empty array always gives false.
		/// </summary>
		private static bool Contains(ProjectRole role, ProjectRole[] roles)
		{
			return Array.IndexOf(roles, role) >= 0;
		}
	}
}
