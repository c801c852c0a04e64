/*
 * Names the roles and statuses a comment can carry, each with a display description, plus a flags
 * form that adds a defect mark to a status.
 */
using System;
using System.ComponentModel;

namespace Devart.ReviewAssistant.Common
{
	public enum CommentRole
	{
		[Description("Moderator")]
		Moderator,

		[Description("Assignee")]
		Assignee,

		[Description("Creator")]
		Creator,

		[Description("Reviewer")]
		Reviewer
	}

	public enum CommentStatus
	{
		[Description("Open")]
		Open,

		[Description("Fixed")]
		Fixed,

		[Description("Closed")]
		Closed
	}

	[Flags]
	public enum CommentStatusWithDefect
	{
		Open = CommentStatus.Open,
		Fixed = CommentStatus.Fixed,
		Closed = CommentStatus.Closed,
		/// <summary>
		/// Bit 1024 stays clear of the status values 0 to 2, so Fixed | HasDefect is 1025.
		/// </summary>
		HasDefect = 1 << 10,
	}
}
