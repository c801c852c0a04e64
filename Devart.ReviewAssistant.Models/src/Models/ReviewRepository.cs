/*
 * Links a review to a repository and owns that pairing's editions. Setters change the value and
 * notify only when it differs, inside a BeginUpdate/EndUpdate pair. RowInfo's Changed event is
 * forwarded as a change of this object. Setting Review pins ReviewId, and Repository is found by
 * RepositoryId through the resolved review's Context. The edition lookups sort by EditionNo on
 * every call. Assign copies the scalars first and then the editions, pointing each edition at this
 * object.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
	/// <summary>
	/// Links a review to a repository and holds the review's editions of that repository.
	/// </summary>
	[DataContract]
	public class ReviewRepository : ModelBase<ReviewRepository>, IRowInfoItem
	{
		private Guid _id;
		private Guid _reviewId;
		private Guid _repositoryId;
		private bool _allowFileAdd;
		private RowInfo _rowInfo;
		private bool _isDeleted;
		private Review _review;
		/// <summary>
		/// Created in OnCreatedInternal and never replaced by a setter. The lookups below do not
		/// rely on its order; they sort by EditionNo.
		/// </summary>
		private ItemCollection<ReviewEdition> _editions;

		public ReviewRepository()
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
						EndUpdate();
					}
				}
			}
		}

		[DataMember]
		public Guid ReviewId
		{
			get { return _reviewId; }
			set
			{
				if (_reviewId != value)
				{
					// Checked before BeginUpdate, so an id that differs from the resolved review's
					// id throws with nothing changed.
					OnReviewIdChanging(value);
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
		public Guid RepositoryId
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
		public bool AllowFileAdd
		{
			get { return _allowFileAdd; }
			set
			{
				if (_allowFileAdd != value)
				{
					BeginUpdate();
					try
					{
						_allowFileAdd = value;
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
						// Detaching from the old RowInfo stops its edits from being reported here.
						// A null RowInfo reports nothing.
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

		public Review Review
		{
			get
			{
				if (_review == null)
					throw new InvalidOperationException(SR.GetString(SR.ObjectRelationNotResolved));
				return _review;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException();
				_review = value;
				// Setting _review first lets OnReviewIdChanging accept this id. Any later ReviewId
				// other than this review's id throws.
				ReviewId = _review.Id;
			}
		}

		public Repository Repository
		{
			// Throws while Review is unresolved; otherwise returns what GetItemById gives for
			// RepositoryId.
			get { return Review.Context.Repositories.GetItemById(RepositoryId); }
			set
			{
				// Unlike the User setters of assignees and reviewers, null is refused rather than
				// clearing the id.
				if (value == null)
					throw new ArgumentNullException();
				RepositoryId = value.Id;
			}
		}

		public ItemCollection<ReviewEdition> Editions
		{
			get { return _editions; }
		}

		/// <summary>
		/// The edition with the lowest number, or null when there is none.
		/// </summary>
		public ReviewEdition FirstEdition
		{
			get { return _editions.OrderBy(e => e.EditionNo).FirstOrDefault(); }
		}

		/// <summary>
		/// The edition with the highest number, or null when there is none.
		/// </summary>
		public ReviewEdition EndEdition
		{
			// With a single edition, FirstEdition and EndEdition are the same object. Equal
			// numbers keep their collection order, because OrderBy is stable.
			get { return _editions.OrderBy(e => e.EditionNo).LastOrDefault(); }
		}

		/// <summary>
		/// The edition at the index in the order of edition numbers.
		/// </summary>
		public ReviewEdition GetEdition(int index)
		{
			// Example: editions numbered 3, 1 and 2 sort to 1, 2, 3, so index 0 gives edition 1
			// and index 2 gives edition 3. An index below 0 or past the last edition throws
			// ArgumentOutOfRangeException.
			return _editions.OrderBy(e => e.EditionNo).ElementAt(index);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context)
		{
			// The constructor is skipped on deserialization, so RowInfo and Editions are created
			// here before the values arrive.
			OnCreatedInternal();
		}

		protected override void OnAssigned(ReviewRepository obj)
		{
			base.OnAssigned(obj);

			// Copies obj's editions and sets each one's ReviewRepository to this object, which
			// also sets that edition's ReviewRepositoryId to this Id.
			Editions.Assign(obj.Editions, edition => { edition.ReviewRepository = this; });
		}

		protected override void AssignInternal(ReviewRepository obj)
		{
			Id = obj.Id;
			ReviewId = obj.ReviewId;
			RepositoryId = obj.RepositoryId;
			AllowFileAdd = obj.AllowFileAdd;
			// Copies into the existing RowInfo so its handler stays attached. This needs RowInfo
			// to be non-null.
			RowInfo.Assign(obj.RowInfo);
			IsDeleted = obj.IsDeleted;
		}

		private void OnCreatedInternal()
		{
			_rowInfo = new RowInfo();
			_rowInfo.Changed.AddHandler(this, ComplexTypeValuesChanged);
			_editions = new ItemCollection<ReviewEdition>();
		}

		private void ComplexTypeValuesChanged(object sender, EventArgs e)
		{
			OnChange();
		}

		private void OnReviewIdChanging(Guid value)
		{
			// Once Review is resolved, the id may only be set to that object's own id.
			if (_review != null && value != _review.Id)
				throw new InvalidOperationException();
		}
	}
}
