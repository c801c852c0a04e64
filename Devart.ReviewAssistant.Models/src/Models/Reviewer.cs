/*
 * Holds a reviewer of a review as the ids of the review and the user, plus the reviewer's status.
 * Setters ignore an equal value. Otherwise they write the field and call OnChange inside a
 * BeginUpdate/EndUpdate pair. Setting Review pins ReviewId, and User is found by UserId through
 * the resolved review's Context.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
	/// <summary>
	/// A reviewer of a review, with the verdict the reviewer has given.
	/// </summary>
	[DataContract]
	public class Reviewer : ModelBase<Reviewer>, IGuidItem, IParticipantItem
	{
		private Guid _id;
		private Guid _reviewId;
		private Guid _userId;
		private ReviewerStatus _status;
		/// <summary>
		/// Null until the Review setter runs. Until then, the Review and User getters throw.
		/// </summary>
		private Review _review;

		public Reviewer()
		{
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
					// The finally keeps BeginUpdate and EndUpdate paired even if OnChange throws.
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
					// Runs before BeginUpdate, so an id that differs from the resolved review's id
					// throws with nothing changed.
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
		public Guid UserId
		{
			get { return _userId; }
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

		[DataMember]
		public ReviewerStatus Status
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
				// Setting _review first makes OnReviewIdChanging accept this id. For a review with
				// Id G, ReviewId becomes G, and any later value other than G throws.
				ReviewId = _review.Id;
			}
		}

		public User User
		{
			// Throws while Review is unresolved; otherwise returns what GetItemById gives for
			// UserId.
			get { return Review.Context.Users.GetItemById(UserId); }
			set
			{
				if (value == null)
				{
					// Null clears the link to Guid.Empty instead of throwing.
					UserId = Guid.Empty;
					return;
				}

				UserId = value.Id;
			}
		}

		/// <summary>
		/// Copies the ids and the status but not the resolved Review. If this object's Review is
		/// resolved, a different obj.ReviewId throws.
		/// </summary>
		protected override void AssignInternal(Reviewer obj)
		{
			Id = obj.Id;
			ReviewId = obj.ReviewId;
			UserId = obj.UserId;
			Status = obj.Status;
		}

		private void OnReviewIdChanging(Guid value)
		{
			// Once Review is resolved, the id may only be set to that object's own id.
			if (_review != null && value != _review.Id)
				throw new InvalidOperationException();
		}
	}
}
