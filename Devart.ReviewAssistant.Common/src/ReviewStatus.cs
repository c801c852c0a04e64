/*
 * Review states; descriptions differ from names, for example Rejected shows as "Reworking".
 */
using System.ComponentModel;

namespace Devart.ReviewAssistant.Common
{
	public enum ReviewStatus
	{
		[Description(@"Under Review")]
		Pending,
		[Description(@"Reworking")]
		Rejected,
		[Description(@"Completed")]
		Accepted,
		[Description(@"Closed")]
		Closed,
	}
}
