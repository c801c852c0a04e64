using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Common;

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
	public class Watcher : ModelBase<Watcher>, IGuidItem, IParticipantItem
	{
		private Review _review;
		public Watcher() { }

		#region Свойства

#if RAREV
		[Category("Невидимые")]
#else
		[DataMember]
#endif
		public Guid Id
		{
			get { return _Id; }
			set
			{
				if (_Id != value)
				{
					BeginUpdate();
					try
					{
						_Id = value;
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
		[Category("Невидимые")]
#else
		[DataMember]
#endif
		public Guid ReviewId
		{
			get { return _ReviewId; }
			set
			{
				if (_ReviewId != value)
				{
					OnReviewIdChanging(value);
					BeginUpdate();
					try
					{
						_ReviewId = value;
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
		[Category("Невидимые")]
#else
		[DataMember]
#endif
		public Guid UserId
		{
			get { return _UserId; }
			set
			{
				if (_UserId != value)
				{
					BeginUpdate();
					try
					{
						_UserId = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}

		private void ComplexTypeValuesChanged(object sender, EventArgs e)
		{
			OnChange();
		}

		private Guid _Id;
		private Guid _ReviewId;
		private Guid _UserId;

		#endregion


		protected override void AssignInternal(Watcher obj)
		{
			Id = obj.Id;
			ReviewId = obj.ReviewId;
			UserId = obj.UserId;
		}

#if RAREV
		[Browsable(false)]
		[ReadOnly(true)]
#endif
		public Review Review
		{
			get
			{
				if (_review == null)
					throw new InvalidOperationException(StringLoaderStub.GetString("ObjectIsNotInRepository")); 
				return _review;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException();
				_review = value;
				ReviewId = _review.Id;
			}
		}

		public User User
		{
			get { return Review.Context.Users.GetItemById(UserId); }
			set
			{
				if (value == null)
				{
					UserId = Guid.Empty;
					return;
				}

				UserId = value.Id;
			}
		}

		private void OnReviewIdChanging(Guid value)
		{
			if (_review != null && value != _review.Id)
				throw new InvalidOperationException(); 
		}
	}

	public class WatcherCollection : ItemCollection<Watcher>
	{
		public WatcherCollection()
		{
		}
	}
}
