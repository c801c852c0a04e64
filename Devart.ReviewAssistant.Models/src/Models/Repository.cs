/*
 * Describes a repository that belongs to a project. It holds location details in a RepositoryInfo,
 * plus a RowInfo, a description and a working directory. The working directory has two layers: a
 * serialized DefaultWorkingDirectory, and an unserialized custom value that wins whenever it is
 * not null. UseCustomWorkingDirectory reports and toggles that custom value. As with ProjectUser,
 * attaching a Project sets ProjectId and afterwards restricts it to that project's Id. The Changed
 * events of both complex members are forwarded into OnChange.
 */
using System;
using System.Runtime.Serialization;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using System.ComponentModel;

namespace Devart.ReviewAssistant.Models
{
	[DataContract]
	public class Repository : ModelBase<Repository>, IGuidItem, IRowInfoItem
	{
		#region Constructors
		public Repository()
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
				if (value == null)
					throw new ArgumentNullException();
				_project = value;
				ProjectId = _project.Id;
			}

		}
		Project _project;
		public string WorkingDirectory
		{
			get
			{
				// The default is used only when the custom value is null; an empty custom string
				// still overrides it.
				return _customWorkingDirectory ?? DefaultWorkingDirectory;
			}
			set
			{
				// Compares with the effective value, so setting the current default while no
				// custom value exists changes nothing. Any other value, null included, turns the
				// override on, and null becomes an empty string so the override stays active.
				// These setters call OnChange without BeginUpdate or EndUpdate.
				if (WorkingDirectory != value)
				{
					_customWorkingDirectory = value ?? String.Empty;
					OnChange();
				}
			}
		}
		string _customWorkingDirectory;

		public bool UseCustomWorkingDirectory
		{
			get
			{
				return _customWorkingDirectory != null;
			}
			set
			{
				if (UseCustomWorkingDirectory != value)
				{
					// Turning the override on seeds it with the default, or an empty string if
					// that is null, so WorkingDirectory reads the same afterwards. For example,
					// with default "C:\src", enabling gives custom "C:\src"; disabling sets it
					// back to null, and the default is used again.
					_customWorkingDirectory = value ? (DefaultWorkingDirectory ?? String.Empty) : null;
					OnChange();
				}
			}
		}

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
		public RepositoryInfo Info
		{
			get
			{
				return _info;
			}
			set
			{
				if (!ReferenceEquals(_info, value))
				{
					BeginUpdate();
					try
					{
						if (_info != null)
						{
							_info.Changed.RemoveHandler<Repository>(this, ComplexTypeValuesChanged);
						}
						_info = value;
						if (_info != null)
						{
							_info.Changed.AddHandler<Repository>(this, ComplexTypeValuesChanged);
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
		RepositoryInfo _info;
		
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
							_rowInfo.Changed.RemoveHandler<Repository>(this, ComplexTypeValuesChanged);
						}
						_rowInfo = value;
						if (_rowInfo != null)
						{
							_rowInfo.Changed.AddHandler<Repository>(this, ComplexTypeValuesChanged);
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
		public string DefaultWorkingDirectory
		{
			get
			{
				return _defaultWorkingDirectory;
			}
			set
			{
				if (_defaultWorkingDirectory != value)
				{
					BeginUpdate();
					try
					{
						_defaultWorkingDirectory = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}
		string _defaultWorkingDirectory;
		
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
		
		[DataMember]	
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				if (_description != value)
				{
					BeginUpdate();
					try
					{
						_description = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}
		string _description;
		#endregion
		
		#region Methods
		protected override void OnAssigned(Repository obj)
		{
			base.OnAssigned(obj);
			// The flag is copied before the path. If obj uses its default, the flag clears our
			// custom value, and once DefaultWorkingDirectory matches obj's, the path assignment is
			// a no-op. If obj has a custom value, enabling first seeds ours from our default, and
			// then obj's path replaces it.
			UseCustomWorkingDirectory = obj.UseCustomWorkingDirectory;
			WorkingDirectory = obj.WorkingDirectory;
		}

		[OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			OnCreatedInternal();
		}
		protected override void AssignInternal(Repository obj)
		{
			Id =  obj.Id;
			// Info and RowInfo are copied into the existing instances so that their Changed
			// subscriptions stay attached.
			Info.Assign(obj.Info);
			RowInfo.Assign(obj.RowInfo);
			DefaultWorkingDirectory =  obj.DefaultWorkingDirectory;
			IsDeleted =  obj.IsDeleted;
			ProjectId =  obj.ProjectId;
			Description =  obj.Description;
		}

		/// <summary>
		/// Same rule as in ProjectUser: with a Project attached, any ProjectId other than its Id
		/// throws before anything is changed.
		/// </summary>
		private void OnProjectIdChanging(Guid value)
		{
			if (_project != null && value != _project.Id)
				throw new InvalidOperationException();
		}

		
		#region Complex Type Values

		/// <summary>
		/// Creates and subscribes both complex members. The custom working directory is left null,
		/// so a new or deserialized repository starts on its default.
		/// </summary>
		private void OnCreatedInternal()
		{			_info = new RepositoryInfo();
			_info.Changed.AddHandler<Repository>(this, ComplexTypeValuesChanged);
			
			_rowInfo = new RowInfo();
			_rowInfo.Changed.AddHandler<Repository>(this, ComplexTypeValuesChanged);
			
		}

		private void ComplexTypeValuesChanged(object sender, EventArgs e)
		{
			OnChange();
		}

		#endregion

        #endregion
	}
}
