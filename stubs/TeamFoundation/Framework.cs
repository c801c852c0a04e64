// Stand-in for Microsoft.TeamFoundation.Framework.Client and .Framework.Common: identities and the
// identity service, as far as Devart.ReviewAssistant.VisualStudio.StandardVcs reads them. Identities only come from a server, so the service
// and the attribute lookup throw NotSupportedException.
using System;

namespace Microsoft.TeamFoundation.Framework.Common
{
	/// <summary>
	/// Only Direct and Expanded are defined here; the library's enum also has None and the one-way
	/// expanded queries.
	/// </summary>
	public enum MembershipQuery
	{
		Direct = 1,
		Expanded = 2
	}

	[Flags]
	public enum ReadIdentityOptions
	{
		None = 0,
		IncludeReadFromSource = 1
	}

	public enum IdentitySearchFactor
	{
		AccountName
	}

	public static class IdentityAttributeTags
	{
		public const string AccountName = "Account";
		public const string MailAddress = "Mail";
	}

	public static class IdentityConstants
	{
		public const string WindowsType = "System.Security.Principal.WindowsIdentity";
	}
}

namespace Microsoft.TeamFoundation.Framework.Client
{
	using Microsoft.TeamFoundation.Framework.Common;

	public class IdentityDescriptor
	{
		private IdentityDescriptor()
		{
		}

		public string IdentityType { get; private set; }

		public string Identifier { get; private set; }
	}

	public class TeamFoundationIdentity
	{
		private TeamFoundationIdentity()
		{
		}

		public Guid TeamFoundationId { get; private set; }

		public bool IsContainer { get; private set; }

		public string DisplayName { get; private set; }

		public IdentityDescriptor Descriptor { get; private set; }

		public IdentityDescriptor[] Members { get; private set; }

		public string GetAttribute(string name, string defaultValue) => throw NotAvailable.Error();
	}

	public interface IIdentityManagementService
	{
		TeamFoundationIdentity ReadIdentity(IdentitySearchFactor factor, string factorValue, MembershipQuery queryMembership, ReadIdentityOptions readOptions);

		TeamFoundationIdentity[] ListApplicationGroups(string scopeId, ReadIdentityOptions readOptions);

		TeamFoundationIdentity[] ReadIdentities(Guid[] teamFoundationIds, MembershipQuery queryMembership);

		TeamFoundationIdentity[] ReadIdentities(IdentityDescriptor[] descriptors, MembershipQuery queryMembership, ReadIdentityOptions readOptions);
	}
}
