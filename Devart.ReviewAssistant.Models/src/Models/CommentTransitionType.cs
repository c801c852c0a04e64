/*
 * Names the transitions a comment can go through; CloseRegular and CloseStrict carry the same
 * "Close" description, so the description alone cannot tell them apart.
 */
using System.ComponentModel;

namespace Devart.ReviewAssistant.Models
{
	public enum CommentTransitionType
	{
		[System.ComponentModel.Description("Finish")]
		Finish,
		[System.ComponentModel.Description("Reopen")]
		Reopen,
		[System.ComponentModel.Description("Close")]
		CloseRegular,
		[System.ComponentModel.Description("Close")]
		CloseStrict,
		[System.ComponentModel.Description("RevertClose")]
		RevertClose
	}
}
