/*
 * Adapts domain directory lookups to the integration contract. Users and the default location come
 * from the domain helpers. The offered locations are the root unit's children whose names match
 * the store's available domains, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant
{
	public class ActiveDirectoryIntegration : Integration
	{
		protected override IntegrationUser[] GetUsersInternal(IntegrationLocation location, string filter)
		{
			IList<DomainUser> users = DomainUtils.GetDomainUsers(location as DomainDirectoryUnit, filter);
			return users.Cast<IntegrationUser>().ToArray();
		}

		protected override IntegrationLocation GetDefaultLocationInternal()
		{
			return DomainUtils.CurrentUnit;
		}

		protected override IntegrationLocation[] GetLocationsInternal()
		{
			if (DomainUtils.RootUnit != null)
			{
				var domains = Storage.Instance.GetAvailableDomains().ToArray();
				// Both sides are upper-cased with the invariant culture, so "corp" from the store
				// matches a unit named "Corp".
				string[] domainNames = Array.ConvertAll(domains, (d) => d.ToUpperInvariant());

				return DomainUtils.RootUnit.Children.ToArray().Where(unit => domainNames.Contains(unit.Name.ToUpperInvariant())).ToArray();
			}
			// With no root unit, null is returned rather than an empty array.
			return null;
		}

		protected override bool CheckConnectionInternal()
		{
			return DomainUtils.HasComputerDomain;
		}
	}
}
