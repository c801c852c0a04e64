/*
 * Links a log entry id to a user id as a serializable pair; each setter raises Changed only when
 * the id actually differs.
 */
using System;
using System.Runtime.Serialization;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Models
{
	[DataContract]
	public class MailQueueLogEntry : ModelBase<MailQueueLogEntry>
	{
		private Guid _logEntryId;
		private Guid _userId;

		public MailQueueLogEntry()
		{
		}

		#region Database properties

		[DataMember]
		public Guid LogEntryId
		{
			get { return _logEntryId; }
			set
			{
				if(_logEntryId != value)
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

		#endregion

		#region Merge

		private void ComplexTypeValuesChanged(object sender, EventArgs e)
		{
			OnChange();
		}

		#endregion

		protected override void AssignInternal(MailQueueLogEntry obj)
		{
			// Both ids are copied inside the update opened by Assign, so copying a differing entry
			// raises at most one Changed.
			this.LogEntryId = obj.LogEntryId;
			this.UserId = obj.UserId;
		}

	}
}
