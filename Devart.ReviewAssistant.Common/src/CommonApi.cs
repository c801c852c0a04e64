/*
 * Declares the review notification event kinds and the comment categories, each category labelled
 * through a Description attribute.
 */
using System.ComponentModel;

namespace Devart.ReviewAssistant.Common
{
	public enum NotificationEventType
	{
		ReviewAdded,
		ReviewRemoved,
		ReviewUpdated,
		CommentAdded,
		CommentRemoved,
		CommentUpdated,
		ReplyAdded,
		ReplyRemoved,
		ReplyUpdated,
	}

	public enum CommentType
	{
		[Description("Comment")]
		Comment = 0,
		/// <summary>
		/// The Description text is not always the member name; Recommendation shows "Should fix".
		/// </summary>
		[Description("Should fix")]
		Recommendation = 1,
		[Description("Question")]
		Question = 2,
		[Description("Must fix")]
		Defect = 3,
	}
}
