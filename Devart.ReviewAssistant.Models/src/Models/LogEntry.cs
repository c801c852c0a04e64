/*
 * Records one log event: a type, a message, the user it belongs to and optional review and comment
 * ids, plus a nested RowInfo whose own changes are forwarded as this entry's Changed. Setters
 * raise Changed only on a real change, and the related User is looked up through an attached
 * storage context that is set after loading.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Text;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
	public class LogEntry : ModelBase<LogEntry>, IGuidItem, IRowInfoItem, IStorageContextHolder
	{
		private Guid _id;
		private LogEntryType _type;
		private string _message;
		private RowInfo _rowInfo;
		private Guid _userId;
		private Guid? _reviewId;
		private Guid? _commentId;

		/// <summary>
		/// Set from outside and neither serialized nor copied by Assign; reading it before it is
		/// set throws.
		/// </summary>
		private IStorageContext _context;

		public LogEntry()
		{
			this.OnCreatedInternal();
		}

		#region Database properties

		[DataMember]
		public Guid Id
		{
			get { return _id; }
			set
			{
				if(_id != value)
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
		public LogEntryType Type
		{
			get { return _type; }
			set
			{
				if(_type != value)
				{
					BeginUpdate();
					try
					{
						_type = value;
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
		public string Message
		{
			get { return _message; }
			set
			{
				if(_message != value)
				{
					BeginUpdate();
					try
					{
						_message = value;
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
				if(_rowInfo != value)
				{
					BeginUpdate();
					try
					{
						// Unhooks the replaced RowInfo and hooks the new one, so only the current
						// instance drives this entry's Changed.
						if(_rowInfo != null) { _rowInfo.Changed.RemoveHandler(this, this.ComplexTypeValuesChanged); }
						_rowInfo = value;
						if(_rowInfo != null) { _rowInfo.Changed.AddHandler(this, this.ComplexTypeValuesChanged); }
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
		public Guid UserId
		{
			get { return _userId; }
			set
			{
				if(_userId != value)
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

		[DataMember]
		public Guid? ReviewId
		{
			get { return _reviewId; }
			set
			{
				// Nullable comparison counts null to a value, and back, as a change.
				if(_reviewId != value)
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
		public Guid? CommentId
		{
			get { return _commentId; }
			set
			{
				if(_commentId != value)
				{
					BeginUpdate();
					try
					{
						_commentId = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}

		#endregion

		#region Rtti

		public IStorageContext Context
		{
			get
			{
				if(_context == null)
					throw new InvalidOperationException(SR.GetString(SR.ObjectRelationNotResolved));
				return _context;
			}
			// Unlike the getter, the setter accepts null, which returns the entry to the
			// unresolved state.
			set { _context = value; }
		}

		public bool IsDeleted
		{
			// Always reads false and discards assignments, so log entries cannot be marked
			// deleted.
			get { return false; }
			set { }
		}

		public User User
		{
			// Resolves through Context, so it throws while the context is unset.
			get { return Context.Users.GetItemById(UserId); }
		}

		#endregion

		#region Deserialization

		[OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			// Serializers that call OnDeserializing methods skip the constructor, so the default
			// RowInfo and its handler are created here before members are read.
			OnCreatedInternal();
		}

		#endregion

		#region Assign

		protected override void AssignInternal(LogEntry obj)
		{
			this.Id = obj.Id;
			this.Type = obj.Type;
			this.Message = obj.Message;
			// Copies into the existing RowInfo so its hooked handler stays valid; the context is
			// not copied.
			this.RowInfo.Assign(obj.RowInfo);
			this.UserId = obj.UserId;
			this.ReviewId = obj.ReviewId;
			this.CommentId = obj.CommentId;
		}

		#endregion

		#region Other

		private void OnCreatedInternal()
		{
			_rowInfo = new RowInfo();
			_rowInfo.Changed.AddHandler(this, ComplexTypeValuesChanged);
		}


		private void ComplexTypeValuesChanged(Object sender, EventArgs e)
		{
			OnChange();
		}

		#endregion

	}
}
