/*
 * Abstract comment action with no members of its own; it adds only a distinct type over the
 * comment base.
 */
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant
{
	public abstract class AddCommentToCodeLineAction : AddCommentActionBase
	{
	}
}
