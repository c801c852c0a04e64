/*
 * Links a user, by UserId, to a project with a ProjectRole, as a serializable model with its own
 * Id, RowInfo and deleted flag. The Project reference is not serialized. Setting it also sets
 * ProjectId, and from then on ProjectId may only take that project's Id, or OnProjectIdChanging
 * throws. The User property resolves UserId through Project.Context.Users, so reading it needs
 * both a Project and that project's storage context.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Devart.Common;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
	[DataContract]
	public class ProjectUser : ModelBase<ProjectUser>, IGuidItem, IRowInfoItem
	{
		#region Constructors
		public ProjectUser()
		{
			OnCreatedInternal();
			
		}
		
#endregion
		#region Properties

		public Project Project
		{
			get
			{
				if (_project == null)
					throw new InvalidOperationException(Devart.ReviewAssistant.Common.ErrorMessages.ContextMustBeAssigned);
				return _project;
			}
			set
			{
				// Null is rejected, so once a project is attached the link can be replaced but not
				// cleared.
				if (value == null)
					throw new ArgumentNullException();
				_project = value;
				// ProjectId is set after _project, so the check in OnProjectIdChanging compares
				// against the new project's Id and passes.
				ProjectId = _project.Id;
			}

		}
		Project _project;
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
		public ProjectRole Role
		{
			get
			{
				return _role;
			}
			set
			{
				if (_role != value)
				{
					BeginUpdate();
					try
					{
						_role = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}
		ProjectRole _role;
		
		[DataMember]	
		public RowInfo RowInfo
		{
			get
			{
				return _rowInfo;
			}
			set
			{
				if (!ReferenceEquals(_rowInfo, value))
				{
					BeginUpdate();
					try
					{
						if (_rowInfo != null)
						{
							_rowInfo.Changed.RemoveHandler<ProjectUser>(this, ComplexTypeValuesChanged);
						}
						_rowInfo = value;
						if (_rowInfo != null)
						{
							_rowInfo.Changed.AddHandler<ProjectUser>(this, ComplexTypeValuesChanged);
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
		public Guid UserId
		{
			get
			{
				return _userId;
			}
			set
			{
				if (_userId != value)
				{
					BeginUpdate();
					try
					{
						_userId = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}
		Guid _userId;
		
		[DataMember]	
		public Guid ProjectId
		{
			get
			{
				return _projectId;
			}
			set
			{
				if (_projectId != value)
				{
					// The check runs before BeginUpdate, so a rejected value throws with the field
					// unchanged and no update begun.
					OnProjectIdChanging(value);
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
		Guid _projectId;
		#endregion
		
		#region Methods
		private void OnCreatedInternal()
		{			_rowInfo = new RowInfo();
			_rowInfo.Changed.AddHandler<ProjectUser>(this, ComplexTypeValuesChanged);
			
		}

		#region Complex Type Values

		private void ComplexTypeValuesChanged(object sender, EventArgs e)
		{
			OnChange();
		}

		#endregion
		
		protected override void AssignInternal(ProjectUser obj)
		{
			Id =  obj.Id;
			Role =  obj.Role;
			RowInfo.Assign(obj.RowInfo);
			IsDeleted =  obj.IsDeleted;
			UserId =  obj.UserId;
			// Throws InvalidOperationException if this instance already has a Project whose Id
			// differs from obj.ProjectId.
			ProjectId =  obj.ProjectId;
		}

		/// <summary>
		/// While no Project is attached, any Guid is allowed. For example, with a project whose Id
		/// is A attached, setting ProjectId to B throws. Setting it to A never gets here, because
		/// the Project setter already made the field A and the property setter skips equal values.
		/// </summary>
		private void OnProjectIdChanging(Guid value)
		{
			if (_project != null && value != _project.Id)
				throw new InvalidOperationException();
		}
		
		
		#endregion

		#region Methods

		public User User
		{
			get
			{
				return Project.Context.Users.GetItemById(UserId);
			}
			set
			{
				// A null value is ignored rather than clearing UserId.
				if (value != null)
					UserId = value.Id;
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context)
		{
			OnCreatedInternal();
		}
		
        #endregion
	}
}
