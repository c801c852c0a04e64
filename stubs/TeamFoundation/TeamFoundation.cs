// Stand-in for Microsoft.TeamFoundation.Common / Client (namespace Microsoft.TeamFoundation): the
// server exceptions that Devart.ReviewAssistant.VisualStudio.StandardVcs catches.
using System;

namespace Microsoft.TeamFoundation
{
	/// <summary>
	/// Unlike the library's class, this has no constructor that takes an inner exception.
	/// </summary>
	[Serializable]
	public class TeamFoundationServerException : Exception
	{
		public TeamFoundationServerException()
		{
		}

		public TeamFoundationServerException(string message) : base(message)
		{
		}
	}

	[Serializable]
	public class TeamFoundationServiceUnavailableException : TeamFoundationServerException
	{
		public TeamFoundationServiceUnavailableException()
		{
		}

		public TeamFoundationServiceUnavailableException(string message) : base(message)
		{
		}
	}
}
