/*
 * Choices for how many notifications a user gets, each with readable description text.
 */
using System.ComponentModel;

namespace Devart.ReviewAssistant.Common
{
	public enum NotificationLevel
	{
		[Description(@"No notifications")]
		None,
		[Description(@"All events")]
		AllEvents,
		[Description(@"Only when I'm involved")]
		OnlyUserIsInvolved
	}
}
