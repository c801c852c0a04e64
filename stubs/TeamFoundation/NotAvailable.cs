// Stand-in for the TFS client assemblies: the error every member throws that would need a Team
// Foundation Server or the IDE's Team Explorer, neither of which runs here.
using System;

namespace Microsoft.TeamFoundation
{
	internal static class NotAvailable
	{
		public static NotSupportedException Error()
		{
			return new NotSupportedException("TFS is not available here");
		}
	}
}
