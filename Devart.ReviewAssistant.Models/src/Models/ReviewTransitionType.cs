/*
 * Names the transitions a review can go through; the three Reopen variants have separate members,
 * each with its own description text.
 */
using System.ComponentModel;

namespace Devart.ReviewAssistant.Models
{
	public enum ReviewTransitionType
	{
		[System.ComponentModel.Description("Reopen")]
		Reopen,
		[System.ComponentModel.Description("Reopen For Me")]
		ReopenForMe,
		[System.ComponentModel.Description("Reopen For All")]
		ReopenForAll,
		[System.ComponentModel.Description("Reject")]
		Reject,
		[System.ComponentModel.Description("Accept")]
		Accept,
		[System.ComponentModel.Description("Close")]
		Close,
		[System.ComponentModel.Description("Approve")]
		Approve
	}
}
