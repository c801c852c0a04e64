/*
 * Lists the roles a user can hold in a review; the Assignee member is described as "Author", so
 * its description and its name differ.
 */
using System.ComponentModel;

namespace Devart.ReviewAssistant.Models
{
	public enum ReviewRole
	{
		[System.ComponentModel.Description("Moderator")]
		Moderator,
		[System.ComponentModel.Description("Reviewer")]
		Reviewer,
		[System.ComponentModel.Description("Author")]
		Assignee,
		[System.ComponentModel.Description("Creator")]
		Creator,
		[System.ComponentModel.Description("Owner")]
		Owner,
		[System.ComponentModel.Description("Implicit Watcher")]
		ImplicitWatcher,
		[System.ComponentModel.Description("Watcher")]
		Watcher
	}
}
