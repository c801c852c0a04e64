/*
 * Represents a file entry of a review edition with path, operation, deletion flag, guessed
 * assignee and a nested RowInfo, all serialized as data members. Setters raise the model's Changed
 * only on a real change, and edits inside RowInfo are forwarded as this item's Changed through a
 * hooked handler. Once the edition object is attached, ReviewEditionId is pinned to its Id.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Text;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
	[DataContract]
	public class FileItem : ModelBase<FileItem>, IGuidItem, IRowInfoItem
	{
		private Guid _id;
		private string _relativePath;
		private FileItemOperation _operation;
		private RowInfo _rowInfo;
		private bool _isDeleted;
		private Guid _reviewEditionId;
		private Guid? _guessedAssigneeId;

		/// <summary>
		/// Resolved navigation object; it is neither serialized nor copied by Assign, so clones and
		/// deserialized items start unresolved.
		/// </summary>
		private ReviewEdition _reviewEdition;

		public FileItem()
		{
			OnCreatedInternal();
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
		public string RelativePath
		{
			get { return _relativePath; }
			set
			{
				if(_relativePath != value)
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
		public FileItemOperation Operation
		{
			get { return _operation; }
			set
			{
				if(_operation != value)
				{
					BeginUpdate();
					try
					{
						_operation = value;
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
						// Only the current RowInfo stays hooked, so edits to a replaced instance
						// no longer reach this item.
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
		public bool IsDeleted
		{
			get { return _isDeleted; }
			set
			{
				if(_isDeleted != value)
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
		public Guid ReviewEditionId
		{
			get { return _reviewEditionId; }
			set
			{
				if(_reviewEditionId != value)
				{
					// Runs before BeginUpdate, so a rejected id leaves the field and update count
					// untouched.
					OnReviewEditionIdChanging(value);
					BeginUpdate();
					try
					{
						_reviewEditionId = value;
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
		public Guid? GuessedAssigneeId
		{
			get { return _guessedAssigneeId; }
			set
			{
				if(_guessedAssigneeId != value)
				{
					BeginUpdate();
					try
					{
						_guessedAssigneeId = value;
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

		public ReviewEdition ReviewEdition
		{
			get
			{
				if(_reviewEdition == null)
					throw new InvalidOperationException(SR.GetString(SR.ObjectRelationNotResolved));
				return _reviewEdition;
			}
			set
			{
				if(value == null) throw new ArgumentNullException();
				// Storing the object before the id lets OnReviewEditionIdChanging compare against
				// the new edition and pass; reversed, moving to an edition with another Id would
				// throw.
				_reviewEdition = value;
				this.ReviewEditionId = _reviewEdition.Id;
			}
		}

		public ReviewRepository ReviewRepository
		{
			// Throws the same InvalidOperationException as ReviewEdition while the edition is
			// unresolved.
			get { return this.ReviewEdition.ReviewRepository; }
		}

		#endregion

		#region Deserialization

		[OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			// Serializers that call OnDeserializing methods create the object without running its
			// constructor, so the default RowInfo and its handler are set up here; a deserialized
			// RowInfo then replaces it through the setter.
			OnCreatedInternal();
		}

		#endregion

		#region Assign

		protected override void AssignInternal(FileItem obj)
		{
			this.Id = obj.Id;
			this.RelativePath = obj.RelativePath;
			this.Operation = obj.Operation;
			// Copies into the existing RowInfo instead of replacing it, keeping its hooked
			// handler.
			this.RowInfo.Assign(obj.RowInfo);
			this.IsDeleted = obj.IsDeleted;
			this.ReviewEditionId = obj.ReviewEditionId;
			this.GuessedAssigneeId = obj.GuessedAssigneeId;
		}

		#endregion

		#region Merge

		private void OnCreatedInternal()
		{
			_rowInfo = new RowInfo();
			_rowInfo.Changed.AddHandler(this, ComplexTypeValuesChanged);
		}

		private void ComplexTypeValuesChanged(object sender, EventArgs e)
		{
			OnChange();
		}

		private void OnReviewEditionIdChanging(Guid value)
		{
			// Once an edition is resolved, only its own Id is accepted; before that any id passes.
			if(_reviewEdition != null && value != _reviewEdition.Id) { throw new InvalidOperationException(); }
		}

		#endregion
	}
}
