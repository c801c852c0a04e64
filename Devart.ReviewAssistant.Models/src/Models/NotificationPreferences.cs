/*
 * Holds four serializable notification levels: one each for new reviews, old reviews, comments and
 * replies. Every setter compares the incoming value with the stored one and ignores it when they
 * are equal. Otherwise it stores the value and calls OnChange between BeginUpdate and EndUpdate.
 * AssignInternal copies all four levels from another instance through these same setters.
 */
using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
	[DataContract]
	public class NotificationPreferences : ModelBase<NotificationPreferences>
	{
		#region Properties

		[DataMember]	
		public NotificationLevel NotifyNewReviews
		{
			get
			{
				return _notifyNewReviews;
			}
			set
			{
				if (_notifyNewReviews != value)
				{
					// The try/finally makes EndUpdate run even when OnChange throws, so each
					// BeginUpdate stays paired with an EndUpdate.
					BeginUpdate();
					try
					{
						_notifyNewReviews = value;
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
		/// New reviews default to OnlyUserIsInvolved, while every other kind defaults to AllEvents.
		/// </summary>
		NotificationLevel _notifyNewReviews = NotificationLevel.OnlyUserIsInvolved;
		
		[DataMember]	
		public NotificationLevel NotifyOldReviews
		{
			get
			{
				return _notifyOldReviews;
			}
			set
			{
				if (_notifyOldReviews != value)
				{
					BeginUpdate();
					try
					{
						_notifyOldReviews = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}
		NotificationLevel _notifyOldReviews = NotificationLevel.AllEvents;
		
		[DataMember]	
		public NotificationLevel NotifyComments
		{
			get
			{
				return _notifyComments;
			}
			set
			{
				if (_notifyComments != value)
				{
					BeginUpdate();
					try
					{
						_notifyComments = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}
		NotificationLevel _notifyComments = NotificationLevel.AllEvents;
		
		[DataMember]	
		public NotificationLevel NotifyReplies
		{
			get
			{
				return _notifyReplies;
			}
			set
			{
				if (_notifyReplies != value)
				{
					BeginUpdate();
					try
					{
						_notifyReplies = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}
		NotificationLevel _notifyReplies = NotificationLevel.AllEvents;

		#endregion

		#region Methods
		protected override void AssignInternal(NotificationPreferences obj)
		{
			// Copying through the properties keeps the equality check. For example, copying
			// AllEvents onto a level already at AllEvents calls no OnChange, so a copy signals
			// only the levels that really differ.
			NotifyNewReviews = obj.NotifyNewReviews;
			NotifyOldReviews = obj.NotifyOldReviews;
			NotifyComments = obj.NotifyComments;
			NotifyReplies = obj.NotifyReplies;
		}
		
		#region Complex Type Values

		private void ComplexTypeValuesChanged(object sender, EventArgs e)
		{
			OnChange();
		}

		#endregion
        #endregion
	}
}
