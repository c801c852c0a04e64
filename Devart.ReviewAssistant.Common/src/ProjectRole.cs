/*
 * User roles in a project; None is -1, so Viewer starts at 0.
 */
using System.ComponentModel;

namespace Devart.ReviewAssistant.Common
{
	public enum ProjectRole
	{
		[Description("None")]
		None = -1,
		[Description("Viewer")]
		Viewer,
		[Description("Member")]
		Member,
		[Description("Owner")]
		Owner,
	}
}
