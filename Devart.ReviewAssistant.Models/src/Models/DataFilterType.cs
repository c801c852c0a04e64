/*
 * Lists the filters that choose which reviews a list shows, each with a Description text. Some of
 * these texts begin with two spaces, which stay part of the text wherever it is read. Three
 * members have an empty description.
 */
using System.ComponentModel;

namespace Devart.ReviewAssistant.Models
{
	public enum DataFilterType
	{
		[System.ComponentModel.Description("My reviews")]
		MyReviews,
		[System.ComponentModel.Description("  To review")]
		MyToReview,
		[System.ComponentModel.Description("  Rework needed")]
		MyToRework,
		[System.ComponentModel.Description("  To Close")]
		MyToSummarize,
		[System.ComponentModel.Description("  Finished Reviews")]
		MyCompleted,
		[System.ComponentModel.Description("")]
		ModeratedByMe,
		[System.ComponentModel.Description("")]
		AuthoredByMe,
		[System.ComponentModel.Description("")]
		ReviewedByMe,
		[System.ComponentModel.Description("All reviews")]
		AllReviews,
		[System.ComponentModel.Description("Archive (recent)")]
		RecentlyClosed,
		[System.ComponentModel.Description("  My archive")]
		MyClosed,
		[System.ComponentModel.Description("  All Archive")]
		AllClosed
	}
}
