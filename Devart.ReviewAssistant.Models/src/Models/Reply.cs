/*
 * Models a reply as serializable Text plus Guid links to its author and its comment, with its own
 * Id, RowInfo and deleted flag. Only the Guids are serialized. The Comment and Author properties
 * resolve them on every read through the storage context, whose getter throws until a context is
 * assigned. RowInfo is created, and its Changed event forwarded to OnChange, both in the
 * constructor and before deserialization.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Devart.Common;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
	[DataContract]
	public class Reply : ModelBase<Reply>, IGuidItem, IRowInfoItem, IStorageContextHolder
	{
		#region Constructors
		public Reply()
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
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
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
		string _text;
		
		[DataMember]	
		public RowInfo RowInfo
		{
			get
			{
				return _rowInfo;
			}
			set
			{
				// If the same instance is assigned again, nothing happens. A different instance,
				// even an equal one, moves the subscription to itself.
				if (!ReferenceEquals(_rowInfo, value))
				{
					BeginUpdate();
					try
					{
						if (_rowInfo != null)
						{
							_rowInfo.Changed.RemoveHandler<Reply>(this, ComplexTypeValuesChanged);
						}
						_rowInfo = value;
						if (_rowInfo != null)
						{
							_rowInfo.Changed.AddHandler<Reply>(this, ComplexTypeValuesChanged);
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
		public Guid AuthorId
		{
			get
			{
				return _authorId;
			}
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
		Guid _authorId;
		
		[DataMember]	
		public Guid CommentId
		{
			get
			{
				return _commentId;
			}
			set
			{
				if (_commentId != value)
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
		Guid _commentId;
		public IStorageContext Context
		{
			// Reading Context before it is assigned throws InvalidOperationException, so the
			// Comment and Author getters also throw on a reply without a context.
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
		#endregion

		#region Methods
		/// <summary>
		/// The constructor is skipped by data contract deserialization, so this is what gives a
		/// deserialized reply its RowInfo, which AssignInternal later relies on.
		/// </summary>
		[OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			OnCreatedInternal();
		}
		protected override void AssignInternal(Reply obj)
		{
			Id =  obj.Id;
			Text =  obj.Text;
			// Copies values into this reply's own RowInfo, so its subscription is kept.
			RowInfo.Assign(obj.RowInfo);
			IsDeleted =  obj.IsDeleted;
			AuthorId =  obj.AuthorId;
			CommentId =  obj.CommentId;
		}
		
		#region Complex Type Values

		private void OnCreatedInternal()
		{			_rowInfo = new RowInfo();
			_rowInfo.Changed.AddHandler<Reply>(this, ComplexTypeValuesChanged);
			
		}

		private void ComplexTypeValuesChanged(object sender, EventArgs e)
		{
			OnChange();
		}

		#endregion

		public Comment Comment
		{
			get
			{
				// Looks the comment up by CommentId on every read rather than caching it, so a new
				// CommentId changes the result at once.
				return Context.Comments.GetItemById(CommentId);
			}
			set
			{
				// Unlike ProjectUser.User, a null value throws here instead of being ignored.
				if (value == null)
					throw new ArgumentNullException();
				CommentId = value.Id;
			}
		}

		public User Author
		{
			get
			{
				return Context.Users.GetItemById(AuthorId);
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException();
				AuthorId = value.Id;
			}
		}

        #endregion
	}
}
