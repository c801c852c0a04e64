/*
 * Kinds of change a file item can have, each with matching description text.
 */
using System.ComponentModel;

namespace Devart.ReviewAssistant.Common
{
	public enum FileItemOperation
	{
		[Description("Modified")]
		Modified,
		[Description("Added")]
		Added,
		[Description("Removed")]
		Removed,
	}
}
