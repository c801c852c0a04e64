/*
 * Pairs a log entry Guid with a user Guid as a serializable model. Both setters ignore an
 * unchanged value; a different one is stored and OnChange is called inside a BeginUpdate/EndUpdate
 * pair.
 */
using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
	[DataContract]
	public class NotifyQueueLogEntry : ModelBase<NotifyQueueLogEntry>
	{
		#region Properties

		[DataMember]	
		public Guid LogEntryId
		{
			get
			{
				return _logEntryId;
			}
			set
			{
				if (_logEntryId != value)
				{
					BeginUpdate();
					try
					{
						_logEntryId = value;
						OnChange();
					}
					finally
					{
						EndUpdate();
					}
				}
			}
		}
		Guid _logEntryId;
		
		[DataMember]	
		public Guid UserId
		{
			get
			{
				return _userId;
			}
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
		Guid _userId;

		#endregion

		#region Methods
		protected override void AssignInternal(NotifyQueueLogEntry obj)
		{
			// Copies both Guids through the setters, so only values that differ from the current
			// ones raise OnChange.
			LogEntryId = obj.LogEntryId;
			UserId = obj.UserId;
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
