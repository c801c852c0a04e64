/*
 * Text style bit values; BoldItalic equals Bold and Italic combined (0x02 | 0x04 = 0x06).
 */
namespace Devart.ReviewAssistant.Common
{
	public enum FormattedTextStyles
	{
		None = 0x00,
		Ignore = 0x01,
		Bold = 0x02,
		Italic = 0x04,
		BoldItalic = 0x06,
		Hyperlink = 0x08,
	}
}
