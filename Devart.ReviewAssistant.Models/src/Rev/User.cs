using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Common;

#if RAREV
using Devart.ReviewAssistant.Rev.Contracts.Types;
using Devart.ReviewAssistant.Rev.Types;
#endif

#if RAREV
namespace Devart.ReviewAssistant.Rev
#else
namespace Devart.ReviewAssistant.Models
#endif
{
#if RAREV
	[Serializable]
#else
	[DataContract]
#endif
	public class User : ModelBase<User>, IGuidItem, IRowInfoItem, IStorageContextHolder
	{
		private Guid _id;
		private string _name;
		private Guid? _principalGuid;
		private string _initials;
		private string _password;
		private string _fullName;
		private bool _isAdmin;
		private string _email;
		private RowInfo _rowInfo;
		private bool _isDeleted;
		private string _externalServerUrl;
		private string _externalUserId;
		private NotificationPreferences _notificationPreferences;
		private IStorageContext _context;

		public User()
		{
			OnCreatedInternal();
		}

#if RAREV
		[ReadOnly(true)]
#else
		[DataMember]
#endif
		public Guid Id
		{
			get { return _id; }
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

		/// <summary>
		/// Логин пользователя в системе управления кодом.
		/// </summary>
#if RAREV
		[Category("Account")]
#else
		[DataMember]
#endif
		public string Name
		{
			get { return _name; }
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

#if RAREV
		[Browsable(false)]
#else
		[DataMember]
#endif
		public Guid? PrincipalGuid
		{
			get { return _principalGuid; }
			set
			{
				if (_principalGuid != value)
				{
					BeginUpdate();
					try
					{
						_principalGuid = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}

#if RAREV
		[ReadOnly(true)]
#else
		[DataMember]
#endif
		public string Initials
		{
			get { return _initials; }
			set
			{
				if (_initials != value)
				{
					BeginUpdate();
					try
					{
						_initials = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}

#if RAREV
		[Browsable(false)]
#else
		[DataMember]
#endif
		public string Password
		{
			get { return _password; }
			set
			{
				if (_password != value)
				{
					BeginUpdate();
					try
					{
						_password = value;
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
		/// Полное имя пользователя в системе управления кодом.
		/// </summary>
#if RAREV
		[Category("Account")]
#else
		[DataMember]
#endif
		public string FullName
		{
			get { return _fullName; }
			set
			{
				if (_fullName != value)
				{
					BeginUpdate();
					try
					{
						_fullName = value;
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
		/// Если пользователь администратор, то он будет иметь доступ к любой функциональности приложения. Для администраторов
		/// не выполняется проверка ролей в ревью.
		/// Если false - пользователь регулярный.
		/// </summary>
#if RAREV
		[Browsable(false)]
#else
		[DataMember]
#endif
		public bool IsAdmin
		{
			get { return _isAdmin; }
			set
			{
				if (_isAdmin != value)
				{
					BeginUpdate();
					try
					{
						_isAdmin = value;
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
		/// Электронная почта пользователя.
		/// </summary>
#if RAREV
		[Category("Account")]
#else
		[DataMember]
#endif
		public string Email
		{
			get { return _email; }
			set
			{
				if (_email != value)
				{
					BeginUpdate();
					try
					{
						_email = value;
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
		/// Created, Modified and Version metadata.
		/// </summary>
#if RAREV
		[Browsable(false)]
#else
		[DataMember]
#endif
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

#if RAREV
		[Browsable(false)]
#else
		[DataMember]
#endif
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

#if RAREV
		[Category("Account")]
#else
		[DataMember]
#endif
		public string ExternalServerUrl
		{
			get { return _externalServerUrl; }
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

#if RAREV
		[Category("Account")]
#else
		[DataMember]
#endif
		public string ExternalUserId
		{
			get { return _externalUserId; }
			set
			{
				if (_externalUserId != value)
				{
					BeginUpdate();
					try
					{
						_externalUserId = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}

#if RAREV
		[Category("Preferences")]
#else
		[DataMember]
#endif
		public NotificationPreferences NotificationPreferences
		{
			get { return _notificationPreferences; }
			set
			{
				if (_notificationPreferences != value)
				{
					BeginUpdate();
					try
					{
						if (_notificationPreferences != null)
							_notificationPreferences.Changed.RemoveHandler(this, ComplexTypeValuesChanged);
						_notificationPreferences = value;
						if (_notificationPreferences != null)
							_notificationPreferences.Changed.AddHandler(this, ComplexTypeValuesChanged);
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}

		public IStorageContext Context
		{
			get
			{
				if (_context == null)
					throw new InvalidOperationException(StringLoaderStub.GetString("ObjectIsNotInRepository"));
				return _context;
			}
			set { _context = value; }
		}

#if RAREV
		[Browsable(false)]
#endif
		[EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context)
		{
			//https://connect.microsoft.com/VisualStudio/feedback/details/543803/initialize-readonly-non-serialized-fields-at-de-serialization
			OnCreatedInternal();
		}

		protected override void AssignInternal(User obj)
		{
			Id = obj.Id;
			Name = obj.Name;
			PrincipalGuid = obj.PrincipalGuid;
			Initials = obj.Initials;
			Password = obj.Password;
			FullName = obj.FullName;
			IsAdmin = obj.IsAdmin;
			Email = obj.Email;
			RowInfo.Assign(obj.RowInfo);
			IsDeleted = obj.IsDeleted;
			ExternalServerUrl = obj.ExternalServerUrl;
			ExternalUserId = obj.ExternalUserId;
			NotificationPreferences.Assign(obj.NotificationPreferences);
		}

		private void OnCreatedInternal()
		{
			_rowInfo = new RowInfo();
			_rowInfo.Changed.AddHandler(this, ComplexTypeValuesChanged);

			_notificationPreferences = new NotificationPreferences();
			_notificationPreferences.Changed.AddHandler(this, ComplexTypeValuesChanged);
		}

		private void ComplexTypeValuesChanged(object sender, EventArgs e)
		{
			OnChange();
		}
	}
}
