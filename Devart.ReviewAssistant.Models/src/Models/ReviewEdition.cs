/*
 * Holds one edition of a review repository: its number, revision set, base revision, row info and
 * file items. Scalar setters change the value and notify only when it differs, inside a
 * BeginUpdate/EndUpdate pair. OnCreatedInternal builds the RowInfo and FileItems objects; both the
 * constructor and the OnDeserializing callback call it. RowInfo's Changed event is forwarded as a
 * change of the edition. Assign copies the scalars in AssignInternal and the file items in
 * OnAssigned, pointing each item at this edition.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
	/// <summary>
	/// One edition of a review repository: the revisions it covers, the base revision and its files.
	/// </summary>
	[DataContract]
	public class ReviewEdition : ModelBase<ReviewEdition>, IRowInfoItem
	{
		private Guid _id;
		private int _editionNo;
		private Guid _reviewRepositoryId;
		/// <summary>
		/// Serialized only through RevisionsEx, in its string form.
		/// </summary>
		private RevisionSet _revisions;
		private string _baseRevision;
		private RowInfo _rowInfo;
		private bool _isDeleted;
		private ReviewRepository _reviewRepository;
		/// <summary>
		/// Has no setter, so callers fill this collection; only OnCreatedInternal replaces it.
		/// </summary>
		private FileItemCollection _fileItems;

		public ReviewEdition()
		{
			OnCreatedInternal();
		}

		[DataMember]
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
						// The finally keeps BeginUpdate and EndUpdate paired even when OnChange
						// throws.
						EndUpdate();
					}
				}
			}
		}

		[DataMember]
		public int EditionNo
		{
			get { return _editionNo; }
			set
			{
				if (_editionNo != value)
				{
					BeginUpdate();
					try
					{
						_editionNo = value;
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
		public Guid ReviewRepositoryId
		{
			get { return _reviewRepositoryId; }
			set
			{
				if (_reviewRepositoryId != value)
				{
					// Checked before BeginUpdate, so a rejected id throws with nothing changed.
					OnReviewRepositoryIdChanging(value);
					BeginUpdate();
					try
					{
						_reviewRepositoryId = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}

		public RevisionSet Revisions
		{
			get { return _revisions; }
			set
			{
				if (_revisions != value)
				{
					BeginUpdate();
					try
					{
						_revisions = value;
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
		/// The revisions as the contract carries them: ids joined with ';'.
		/// </summary>
		[DataMember]
		private string RevisionsEx
		{
			get { return _revisions == null ? null : _revisions.ToString(); }
			set
			{
				// Comparing string forms keeps the current set when the text is equal, so no new
				// set is built and no change is raised.
				if (RevisionsEx != value)
					Revisions = new RevisionSet(value);
			}
		}

		[DataMember]
		public string BaseRevision
		{
			get { return _baseRevision; }
			set
			{
				if (_baseRevision != value)
				{
					BeginUpdate();
					try
					{
						_baseRevision = value;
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
						// The handler moves with the object: the old RowInfo stops reporting here
						// and the new one starts. A null RowInfo reports nothing.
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

		public ReviewRepository ReviewRepository
		{
			get
			{
				if (_reviewRepository == null)
					throw new InvalidOperationException(SR.GetString(SR.ObjectRelationNotResolved));
				return _reviewRepository;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException();
				_reviewRepository = value;
				// Setting _reviewRepository first lets OnReviewRepositoryIdChanging accept this
				// id. After that, only this repository's id is accepted.
				ReviewRepositoryId = _reviewRepository.Id;
			}
		}

		public FileItemCollection FileItems
		{
			get { return _fileItems; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context)
		{
			// The data contract serializer does not run the constructor, so the RowInfo and file
			// collection are created here before the members are read in.
			OnCreatedInternal();
		}

		protected override void OnAssigned(ReviewEdition obj)
		{
			base.OnAssigned(obj);

			// Copies obj's file items into this collection and sets each item's ReviewEdition to
			// this edition.
			FileItems.Assign(obj.FileItems, fileItem => { fileItem.ReviewEdition = this; });
		}

		protected override void AssignInternal(ReviewEdition obj)
		{
			Id = obj.Id;
			EditionNo = obj.EditionNo;
			ReviewRepositoryId = obj.ReviewRepositoryId;
			// Going through the string form builds a new RevisionSet instead of taking obj's
			// instance.
			RevisionsEx = obj.RevisionsEx;
			BaseRevision = obj.BaseRevision;
			// Copies into the existing RowInfo so its Changed handler stays attached. This needs
			// this object's RowInfo to be non-null.
			RowInfo.Assign(obj.RowInfo);
			IsDeleted = obj.IsDeleted;
		}

		private void OnCreatedInternal()
		{
			_rowInfo = new RowInfo();
			_rowInfo.Changed.AddHandler(this, ComplexTypeValuesChanged);
			_fileItems = new FileItemCollection();
		}

		private void ComplexTypeValuesChanged(object sender, EventArgs e)
		{
			OnChange();
		}

		private void OnReviewRepositoryIdChanging(Guid value)
		{
			// Once ReviewRepository is resolved, the id may only be set to that object's own id.
			if (_reviewRepository != null && value != _reviewRepository.Id)
				throw new InvalidOperationException();
		}
	}
}
