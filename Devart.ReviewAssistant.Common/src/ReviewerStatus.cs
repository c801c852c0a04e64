/*
 * States of one reviewer's verdict, each with matching description text.
 */
using System.ComponentModel;

namespace Devart.ReviewAssistant.Common
{
	public enum ReviewerStatus
	{
		[Description("Waiting")]
		Waiting,
		[Description("Accepted")]
		Accepted,
		[Description("Rejected")]
		Rejected,
	}
}
