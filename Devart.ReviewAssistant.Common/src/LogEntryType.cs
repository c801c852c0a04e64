/*
 * Kinds of log entry for reviews, comments and replies, each added, removed or updated. Each
 * member's Description attribute holds its readable text, such as "Review added".
 */
using System.ComponentModel;

namespace Devart.ReviewAssistant.Common
{
	public enum LogEntryType
	{
		[Description(@"Review added")]
		ReviewAdded,
		[Description(@"Review removed")]
		ReviewRemoved,
		[Description(@"Review updated")]
		ReviewUpdated,
		[Description(@"Comment added")]
		CommentAdded,
		[Description(@"Comment removed")]
		CommentRemoved,
		[Description(@"Comment updated")]
		CommentUpdated,
		[Description(@"Reply added")]
		ReplyAdded,
		[Description(@"Reply removed")]
		ReplyRemoved,
		[Description(@"Reply updated")]
		ReplyUpdated,
	}
}
