/*
 * Read states of an item: read, unread, or read implicitly.
 */
namespace Devart.ReviewAssistant.Common
{
	public enum ReadState
	{
		IsRead,
		IsUnread,
		IsImplicitlyRead,
	}
}
