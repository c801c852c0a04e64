/*
 * Discovers the Active Directory domains reachable from this machine and searches them over LDAP
 * for user accounts. UpdateCache builds the domain tree once, from the current forest, forests
 * with inbound or two-way forest trusts, their domains, child domains and external trusts.
 * AllUnits then yields the current domain first and every other cached unit after it. The lookups
 * by GUID, by logon and password, by SIDs and by name text walk those units, build LDAP filters
 * from escaped values and run each directory call through SafeNativeCall. SafeNativeCall swallows
 * directory and COM errors, so an unreachable domain gives no result rather than an exception. The
 * static caches are shared by all callers, and _currentUnitLock guards the unit caches.
 */
namespace Devart.ReviewAssistant.Common
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.DirectoryServices;
	using System.DirectoryServices.AccountManagement;
	using System.DirectoryServices.ActiveDirectory;
	using System.Globalization;
	using System.Linq;
	using System.Security;
	using System.Security.Principal;
	using System.Text;
	using Devart.Common;
	using Microsoft.Win32;

	public static class DomainUtils
    {
    	/// <summary>
    	/// Flat list of every discovered unit, in discovery order; it stays null until UpdateCache
    	/// first runs.
    	/// </summary>
    	private static List<DomainDirectoryUnit> _allUnits;
    	/// <summary>
    	/// Guards the one-time lookup in CurrentUnit and the tree build in UpdateCache.
    	/// </summary>
    	private static object _currentUnitLock = new object();
    	private static DomainDirectoryUnit _cachedCurrentUnit;
    	/// <summary>
    	/// Set before the lookup is tried, so a failed lookup is never retried and CurrentUnit then
    	/// stays null.
    	/// </summary>
    	private static bool _currentUnitAlreadyReceived;
    	/// <summary>
    	/// Root with an empty name and distinguished name; once it is non-null, UpdateCache treats
    	/// the cache as built.
    	/// </summary>
    	private static DomainDirectoryUnit _rootUnit;
    	/// <summary>
    	/// Upper-cased distinguished names already added. A domain reached twice, as a forest
    	/// member, a child or through a trust, is added once, and trust cycles end.
    	/// </summary>
    	private static HashSet<string> _unitNames = new HashSet<string>();
    	private static Guid? _currentUserGuid;
    	/// <summary>
    	/// Becomes true only when UserPrincipal.Current returns without throwing, so a failed
    	/// lookup is tried again on the next call.
    	/// </summary>
    	private static bool _currentUserGuidAlreadyReceived;
    	private static bool? _hasComputerDomain;

    	/// <summary>
    	/// Lazy iterator: the current domain comes first, then each cached unit whose distinguished
    	/// name differs from it. The current domain therefore appears once and is searched first by
    	/// the loops that stop at their first hit.
    	/// </summary>
    	public static IEnumerable<DomainDirectoryUnit> AllUnits 
    	{ 
    		get 
    		{
    			if (DomainUtils.CurrentUnit != null) 
    				yield return DomainUtils.CurrentUnit;
    			
    			lock (_currentUnitLock)
    				UpdateCache();
    			// UpdateCache returns at once after its first run, so this list is not refilled
    			// while it is being iterated outside the lock.
    			foreach (DomainDirectoryUnit unit in _allUnits)
    				if (DomainUtils.CurrentUnit == null || unit.DistinguishedName != DomainUtils.CurrentUnit.DistinguishedName)
    					yield return unit;
    		} 
    	}

    	/// <summary>
    	/// The domain's name and its distinguished name are read once. If either comes back empty
    	/// or fails, the cached unit stays null for the process. The unit has no parent and is not
    	/// added to the RootUnit tree.
    	/// </summary>
    	public static DomainDirectoryUnit CurrentUnit 
    	{ 
    		get 
    		{
    			lock (_currentUnitLock)
    			{
    				if (!_currentUnitAlreadyReceived)
    				{
    					_currentUnitAlreadyReceived = true;

    					Domain currentDomain = null;
    					SafeNativeCall(() => { currentDomain = Domain.GetCurrentDomain(); });

    					string distinguishedName = GetDistinguishedName(currentDomain);
    					if (currentDomain != null && !string.IsNullOrEmpty(currentDomain.Name) && !string.IsNullOrEmpty(distinguishedName))
    						_cachedCurrentUnit = new DomainDirectoryUnit(null, currentDomain.Name, distinguishedName);
    				}
    				
    				return _cachedCurrentUnit;
    			}
    		} 
    	}

    	/// <summary>
    	/// The first access builds the whole trust tree. Top-level domains hang directly under this
    	/// root.
    	/// </summary>
    	public static DomainDirectoryUnit RootUnit 
    	{ 
    		get 
    		{
    			lock (_currentUnitLock)
    			{
    				UpdateCache();
    				return _rootUnit;
    			}
    		} 
    	}

    	/// <summary>
    	/// Asks Windows for the computer's DNS domain name and is true when that name is non-empty.
    	/// The result is cached without a lock.
    	/// </summary>
    	public static bool HasComputerDomain
    	{
    		get
    		{
    			if (!_hasComputerDomain.HasValue)
    			{
    				// In/out size for the native call, in characters; it matches the buffer
    				// capacity.
    				uint chars = 512;
    				StringBuilder nameBuffer = new StringBuilder((int)chars);
    				UnsafeNativeMethods.GetComputerNameEx(NativeMethods.COMPUTER_NAME_FORMAT.ComputerNameDnsDomain, nameBuffer, ref chars);
    				_hasComputerDomain = nameBuffer.Length > 0;
    			}

    			return _hasComputerDomain.Value;
    		}
    	}

    	/// <summary>
    	/// Checks whether domain belongs to available domain units tree.
    	/// </summary>
    	/// <param name="domainName">Any UPPERCASE or any LOWERCASE domain name in dotted format (Example: MyDomain.com). Domain to check.</param>
    	/// <returns>True if given domain belongs to this list of domains.</returns>
    	public static bool CheckDomain(string domainName)
    	{
    		// Names are the DNS names stored on the units. Enumerating AllUnits builds the trust
    		// tree if it does not exist yet.
    		foreach (DomainDirectoryUnit unit in AllUnits)
    			if (string.Equals(unit.Name, domainName, StringComparison.OrdinalIgnoreCase))
    				return true;
    		return false;
    	}

    	public static DomainUser FindUser(Guid principalId)
    	{
    		// The 16 bytes from Guid.ToByteArray become \XX escapes. The null password tells
    		// FindUserByFilter to skip the credential check.
    		string query = string.Format(CultureInfo.InvariantCulture, "(&(objectGuid={0}))", ConvertGuidToFilterValue(principalId));
    		return FindUserByFilter(query, null);
    	}

    	public static DomainUser FindUser(string logOn, string password)
    	{
    		if (!string.IsNullOrEmpty(logOn))
    		{
    			// Wildcards are escaped, so a '*' in the logon matches only a literal asterisk.
    			string escapedLogOn = EscapeFilterValue(logOn, false);
    			StringBuilder query = new StringBuilder("(&(objectClass=user)(objectCategory=person)");
    			// A logon containing '@' is matched only on userPrincipalName. Without '@', only
    			// sAMAccountName is matched.
    			if (!logOn.Contains("@"))
    				query.Append(string.Format(CultureInfo.InvariantCulture, "(sAMAccountName={0})", escapedLogOn));
    			else
    				query.Append(string.Format(CultureInfo.InvariantCulture, "(userPrincipalName={0})", escapedLogOn));
    			// Coalescing makes the password non-null, so the credentials are always validated
    			// here and a null password is checked as an empty one.
    			return FindUserByFilter(query.ToString(), password ?? string.Empty);
    		}

    		return null;
    	}

    	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists",
    		Justification = "Now it is hard to do it without generic list.")]
    	public static Dictionary<string, DomainUser> FindUsersBySid(List<string> userSids, string[] availableLocations)
    	{
    		// Only units whose name, upper-cased, appears in availableLocations are searched.
    		IEnumerable<string> processedLocations = availableLocations.Select(location => location.ToUpperInvariant());
    		// Any malformed SID string throws here, before any directory search starts.
    		List<SecurityIdentifier> sidsToSearch = userSids.ConvertAll(sid => new SecurityIdentifier(sid)).ToList();
    		Dictionary<string, DomainUser> result = new Dictionary<string, DomainUser>();

    		foreach (DomainDirectoryUnit unit in AllUnits.Where(unit => processedLocations.Contains(unit.Name.ToUpperInvariant())))
    		{
    			// Checked before the filter is built, so an empty list never produces an empty OR
    			// clause. The loop also ends early once every SID has been found.
    			if (sidsToSearch.Count == 0)
    				break;

    			using (DirectoryEntry searchEntry = new DirectoryEntry("LDAP://" + unit.DistinguishedName))
    				using (DirectorySearcher searcher = new DirectorySearcher(searchEntry))
    				{
    					// The SIDs still being searched are OR-ed together, so one query can
    					// find every remaining SID in this unit.
    					searcher.Filter = GetSidsFilter(sidsToSearch);
    					// A non-zero page size makes the searcher use paged results instead of a
    					// single response.
    					searcher.PageSize = int.MaxValue; // reduce server load
    					SafeNativeCall(() =>
    					{
    						try
    						{
    							foreach (SearchResult searchResult in searcher.FindAll())
    							{
    								// Escape ends only this unit's result loop; the later units
    								// are still searched for the remaining SIDs.
    								if (EscapeHelper.IsEscapePressed())
    									break;

    								DomainUser user = new DomainUser(searchResult);

    								byte[] sidbytes = GetPropertyWithCast<byte[]>(searchResult, "objectSid");
    								if (sidbytes != null)
    								{
    									SecurityIdentifier resultSid = new SecurityIdentifier(sidbytes, 0);
    									if (resultSid != null)
    									{
    										// The key is the string form of the SID. Found SIDs
    										// are removed, so later units search only for the
    										// rest.
    										result[resultSid.Value] = user;
    										// Removes only the SID that was found.
    										sidsToSearch.RemoveAll(sid => sid.Equals(resultSid));
    									}
    								}
    							}
    						}
    						catch (ArgumentException)
    						{
    							// MSDN: If the property is multi-valued, the data set of the results is not guaranteed to be returned null-terminated.
    						}
    					});
    				}
    		} 
    		// SIDs that were not found are absent from the dictionary rather than mapped to null.
    		return result;
    	}

    	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate",
    		Justification = "Costly operation")]
    	public static Guid? GetCurrentUserGuid()
    	{
    		// Not locked. Errors in the swallowed categories leave the flag false, so the lookup
    		// runs again on the next call.
    		if (!_currentUserGuidAlreadyReceived)
    			SafeNativeCall(() => 
    			{
    				try
    				{
    					UserPrincipal user = UserPrincipal.Current;
    					if (user != null)
    						_currentUserGuid = user.Guid;

    					_currentUserGuidAlreadyReceived = true;
    				}
    				catch (InvalidOperationException)
    				{
    				}
    				catch (OverflowException)
    				{
    				}
    				catch (System.Runtime.InteropServices.ExternalException)
    				{
    				}
    				catch (System.IO.FileNotFoundException exc)
    				{
    					// Only for this failure source, the registry values under the key below
    					// are checked. When they are missing, an InvalidOperationException wraps
    					// the error. SafeNativeCall does not catch that type, so it reaches the
    					// caller.
    					if (exc.StackTrace.Contains("DirectoryEntry.Username"))
    					{
    						string keyName = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v2.0.50727";
    						// A 32-bit process on 64-bit Windows adds one more segment before
    						// \Install.
    						if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
    							keyName += @"\1033";
    						keyName += @"\Install";
    						object usernameValue = Registry.GetValue(keyName, "UserName", null);
    						object passwordValue = Registry.GetValue(keyName, "UserPassword", null);
    						if (usernameValue == null || passwordValue == null)
    						{
    							string message = @"Unable to get the domain user guid. Please make sure" +
    								@" that the option """ + keyName;
    							throw new InvalidOperationException(message, exc);
    						}
    					}
    					
    					// Any other FileNotFoundException also passes through SafeNativeCall to
    					// the caller.
    					throw;
    				}
    				catch (InvalidCastException)
    				{
    					// Uncommon case if current user is Administrator
    				}
    			});
    		// Null when the lookup failed or when no current principal was returned.
    		return _currentUserGuid;
    	}

    	/// <summary>
    	/// A null unit yields an empty list without any search.
    	/// </summary>
    	public static IList<DomainUser> GetDomainUsers(DomainDirectoryUnit unit, string filterText)
    	{
    		List<DomainUser> users = new List<DomainUser>();
    		if (unit != null)
    			using (DirectoryEntry searchEntry = new DirectoryEntry("LDAP://" + unit.DistinguishedName))
    				using (DirectorySearcher searcher = new DirectorySearcher(searchEntry))
    				{
    					// avoid hanging if store is unavailable
    					searcher.ServerTimeLimit = TimeSpan.FromSeconds(20);

    					searcher.PageSize = int.MaxValue; // reduce server load

    					List<string> realNames = new List<string>();

    					// The first pass finds cn values that match the text,
    					// wildcards kept. The second pass then matches those exact cn values or a
    					// sAMAccountName, all OR-ed together.
    					if (!string.IsNullOrEmpty(filterText))
    					{
    						// user is searching for particular string, first search by name and then search by username
    						searcher.Filter = string.Format(CultureInfo.InvariantCulture, "(&(objectClass=user)(objectCategory=person)(cn={0}))", EscapeFilterValue(filterText, true));
    						// An ArgumentException is swallowed only if it comes before the first
    						// result is read. After that it is rethrown.
    						bool noNameRead = true;
    						try
    						{
    							// Null when FindAll threw a swallowed directory error, so this
    							// pass adds no names.
    							SearchResultCollection nameResults = SafeCall(searcher);
    							if (nameResults != null)
    								foreach (SearchResult nameResult in nameResults)
    								{
    									noNameRead = false;

    									string nameValue = GetPropertyWithCast<string>(nameResult, "cn");
    									if (!string.IsNullOrEmpty(nameValue))
    										realNames.Add(nameValue);
    								}
    						}
    						catch (ArgumentException)
    						{
    							// MSDN: If the property is multi-valued, the data set of the results is not guaranteed to be returned null-terminated.
    							// ArgumentException will be thrown if search result actually contains values of some unsupported type.
    							if (!noNameRead)
    								throw;
    						}
    					}

    					// With empty text the filter is just
    					// (&(objectClass=user)(objectCategory=person)), which matches every person
    					// account in the unit.
    					StringBuilder filterBuilder = new StringBuilder("(&(objectClass=user)(objectCategory=person)");

    					if (!string.IsNullOrEmpty(filterText))
    					{
    						// user is searching for particular string, search by name and username
    						filterBuilder.Append(string.Format(CultureInfo.InvariantCulture, "(|(sAMAccountName={0})", EscapeFilterValue(filterText, true)));

    						foreach (string realName in realNames)
    							filterBuilder.Append(string.Format(CultureInfo.InvariantCulture, "(cn={0})", EscapeFilterValue(realName, false)));

    						filterBuilder.Append(')');
    					}

    					// Closes the outer AND clause in both branches.
    					filterBuilder.Append(')');

    					searcher.Filter = filterBuilder.ToString();
    					bool noUserRead = true;
    					try
    					{
    						SearchResultCollection userResults = SafeCall(searcher);
    						if (userResults != null)
    							foreach (SearchResult userResult in userResults)
    							{
    								noUserRead = false;

    								// escape long search
    								if (EscapeHelper.IsEscapePressed())
    									break;

    								// Pressing Escape returns the users read so far.
    								users.Add(new DomainUser(userResult));
    							}
    					}
    					catch (ArgumentException)
    					{
    						// MSDN: If the property is multi-valued, the data set of the results is not guaranteed to be returned null-terminated.
    						// ArgumentException will be thrown if search result actually contains values of some unsupported type.
    						if (!noUserRead)
    							throw;
    					}
    				}

    		return users;
    	}

    	public static string GetShortUserName(string qualifiedUserName) 
    	{
    		if (string.IsNullOrEmpty(qualifiedUserName))
    			throw new ArgumentNullException("qualifiedUserName");

    		// check for the 'domain\user' format
    		int index = qualifiedUserName.LastIndexOf('\\');

    		if (index >= 0) 
    		{
    			// handle '\' at the end of the user name
    			if (index == qualifiedUserName.Length - 1)
    				return qualifiedUserName;

    			return qualifiedUserName.Substring(index + 1);
    		}

    		// check for the 'user@domain' format
    		index = qualifiedUserName.IndexOf('@');
    		if (index > 0)
    			return qualifiedUserName.Substring(0, index);

    		return qualifiedUserName;
    	}

    	#region Internal use only

    	/// <summary>
    	/// Reads only the first value. A missing property or a value of another type gives default,
    	/// which is null for string and byte[].
    	/// </summary>
    	internal static TProperty GetPropertyWithCast<TProperty>(SearchResult result, string propertyName)
    	{
    		ResultPropertyValueCollection values = result.Properties[propertyName];
    		if (values != null && values.Count > 0 && values[0] is TProperty)
    			return (TProperty)values[0];

    		return default(TProperty); 
    	}

    	/// <summary>
    	/// Values of other types are skipped. The list is never null, only possibly empty.
    	/// </summary>
    	internal static List<TProperty> GetPropertyWithCastList<TProperty>(SearchResult result, string propertyName)
    	{
    		ResultPropertyValueCollection values = result.Properties[propertyName];
    		List<TProperty> list = new List<TProperty>();

    		if (values != null)
    			foreach (object value in values)
    				if (value is TProperty)
    					list.Add((TProperty)value);

    		return list;
    	}

    	#endregion

    	#region Private helpers

    	/// <summary>
    	/// Only FindAll is wrapped. The caller enumerates the returned collection outside this
    	/// protection.
    	/// </summary>
    	private static SearchResultCollection SafeCall(DirectorySearcher searcher)
    	{
    		SearchResultCollection result = null;
    		SafeNativeCall(() => { result = searcher.FindAll(); });
    		return result;
    	}

    	/// <summary>
    	/// Example: "a(b)*" becomes "a\28b\29\2a", or "a\28b\29*" when wildcards are kept. Escaping
    	/// braces to \7b and \7d also keeps FindUserByFilter's string.Format from reading them as
    	/// placeholders.
    	/// </summary>
    	private static string EscapeFilterValue(string value, bool keepWildcards)
    	{
    		StringBuilder builder = new StringBuilder(value.Length);
    		foreach (char item in value)
    		{
    			if (item == '\\' || item == '(' || item == ')' || item == '\0' || item == '{' || item == '}' || (item == '*' && !keepWildcards))
    			{
    				builder.Append('\\');
    				builder.Append(((int)item).ToString("x2", CultureInfo.InvariantCulture));
    			}
    			else
    				builder.Append(item);
    		}
    		return builder.ToString();
    	}

    	/// <summary>
    	/// Example with SIDs A and B:
    	/// (&amp;(objectClass=user)(objectCategory=person)(|(objectSid=A)(objectSid=B))), where
    	/// each SID is written as escaped bytes.
    	/// </summary>
    	private static string GetSidsFilter(List<SecurityIdentifier> sids)
    	{
    		StringBuilder result = new StringBuilder("(&(objectClass=user)(objectCategory=person)(|");
    		foreach (SecurityIdentifier sid in sids)
    			result.Append(string.Format(CultureInfo.InvariantCulture, "(objectSid={0})", ConvertSidToFilterValue(sid)));
    		result.Append("))");
    		return result.ToString();
    	}

    	/// <summary>
    	/// Each byte of the binary SID becomes \ plus two uppercase hex digits, so the string is
    	/// three times BinaryLength.
    	/// </summary>
    	private static string ConvertSidToFilterValue(SecurityIdentifier sid)
    	{
    		byte[] buffer = new byte[sid.BinaryLength];
    		sid.GetBinaryForm(buffer, 0);
    		StringBuilder builder = new StringBuilder();
    		foreach (byte item in buffer)
    		{
    			builder.Append('\\');
    			builder.Append(item.ToString("X2", CultureInfo.InvariantCulture));
    		}
    		return builder.ToString();
    	}

    	/// <summary>
    	/// Adds the domain under unit, records it and recurses into its child domains. It then
    	/// follows external trusts that are inbound or two-way. A failure in one trust lookup skips
    	/// only that trust.
    	/// </summary>
    	private static void DiscoverDomainTrusts(DomainDirectoryUnit unit, Domain domain)
    	{
    		string distinguishedName = GetDistinguishedName(domain);

    		// An empty distinguished name means the directory entry could not be read, so the
    		// domain is left out with its children and trusts.
    		if (!string.IsNullOrEmpty(distinguishedName) && !string.IsNullOrEmpty(domain.Name) && !_unitNames.Contains(distinguishedName.ToUpperInvariant()))
    		{
    			DomainDirectoryUnit child = new DomainDirectoryUnit(unit, domain.Name, distinguishedName);
    			_allUnits.Add(child);
    			_unitNames.Add(distinguishedName.ToUpperInvariant());
    			unit.Children.Add(child);

    			foreach (Domain childDomain in domain.Children)
    				DiscoverDomainTrusts(child, childDomain);

    			ICollection trustRelations = null;
    			SafeNativeCall(() => { trustRelations = domain.GetAllTrustRelationships(); });

    			if (trustRelations != null)
    			{
    				foreach (TrustRelationshipInformation info in trustRelations)
    				{
    					Action trustDiscover = null;
    					if (info.TrustType == TrustType.External)
    						if (info.TrustDirection == TrustDirection.Bidirectional || info.TrustDirection == TrustDirection.Inbound)
    						{
    							trustDiscover = () =>
    							{
    								Domain trustedDomain = Domain.GetDomain(new DirectoryContext(DirectoryContextType.Domain, info.TargetName));
    								if (trustedDomain != null)
    									DiscoverDomainTrusts(unit, trustedDomain);
    							};

    							SafeNativeCall(trustDiscover);
    						}
    				}
    			}
    		}
    	}

    	/// <summary>
    	/// Callers hold _currentUnitLock. The root is assigned before any lookup, so discovery runs
    	/// once even when every lookup fails and the tree stays empty.
    	/// </summary>
    	private static void UpdateCache()
    	{
    		if (_rootUnit != null)
    			return;

    		_rootUnit = new DomainDirectoryUnit(null, string.Empty, string.Empty);

    		_allUnits = new List<DomainDirectoryUnit>();
    		List<Forest> forests = new List<Forest>();

    		Forest forest = null;
    		// If the current forest can't be read, no forests are listed and the tree holds only
    		// the root.
    		SafeNativeCall(() => { forest = Forest.GetCurrentForest(); });

    		ICollection trusts = null;

    		if (forest != null)
    		{
    			forests.Add(forest);
    			SafeNativeCall(() => { trusts = forest.GetAllTrustRelationships(); });
    		}

    		if (trusts != null)
    			foreach (TrustRelationshipInformation info in trusts)
    			{
    				Action forestDiscover = null;
    				// Only forest trusts that are inbound or two-way add another forest.
    				if (info.TrustType == TrustType.Forest)
    					if (info.TrustDirection == TrustDirection.Bidirectional || info.TrustDirection == TrustDirection.Inbound)
    					{
    						forestDiscover = () =>
    						{
    							Forest trustedForest = Forest.GetForest(new DirectoryContext(DirectoryContextType.Forest, info.TargetName));
    							if (trustedForest != null)
								forests.Add(trustedForest);
    						};

    						SafeNativeCall(forestDiscover);
    					}
    			}

    		List<Domain> unsortedDomainsList = new List<Domain>();
    		// When a forest's domain listing fails partway, the domains added before the failure
    		// are kept.
    		foreach (Forest forest0 in forests)
    			SafeNativeCall(() => 
    			{
    				foreach (Domain domain in forest0.Domains)
    					unsortedDomainsList.Add(domain);
    			});

    		// Every forest domain, including child domains, is passed with the root as parent. A
    		// child listed before its parent stays directly under the root, because the parent's
    		// later recursion skips it as already added.
    		foreach (Domain rootDomain in unsortedDomainsList)
    			DiscoverDomainTrusts(_rootUnit, rootDomain);
    	}

    	private static string ConvertGuidToFilterValue(Guid value)
    	{
    		// Sixteen bytes at three characters each fill exactly 48 characters.
    		StringBuilder builder = new StringBuilder(48);
    		foreach (var item in value.ToByteArray())
    		{
    			builder.Append('\\');
    			builder.Append(item.ToString("X2", CultureInfo.InvariantCulture));
    		}
    		return builder.ToString();
    	}

    	/// <summary>
    	/// Units are tried in AllUnits order, starting with the current domain, and the first unit
    	/// whose match passes the password check wins.
    	/// </summary>
    	private static DomainUser FindUserByFilter(string filter, string password)
    	{
    		foreach (DomainDirectoryUnit unit in AllUnits)
    			using (DirectoryEntry searchEntry = new DirectoryEntry("LDAP://" + unit.DistinguishedName))
    				using (DirectorySearcher searcher = new DirectorySearcher(searchEntry))
    				{
    					// The unit name fills {0}. The callers' filters hold no placeholders and
    					// escaped values hold no braces, so the text passes through unchanged.
    					searcher.Filter = string.Format(CultureInfo.InvariantCulture, filter, unit.Name);

    					SearchResult result = null;
    					SafeNativeCall(() =>
    					{
    						try
    						{
    							// FindOne returns only the first match in this unit.
    							result = searcher.FindOne();
    						}
    						catch (ArgumentException)
    						{
    						}
    					});

    					if (result != null)
    					{
    						DomainUser user = new DomainUser(result);
    						// A null password skips validation. A failed check or a swallowed
    						// exception leaves found false, and the search moves on to the next
    						// unit.
    						bool found = password == null;
    						if (!found)
    							SafeNativeCall(() =>
    							{
    								// The credentials are checked against the unit's DNS name.
    								using (PrincipalContext context = new PrincipalContext(ContextType.Domain, unit.Name))
    								{
    									try
    									{
    										found = context.ValidateCredentials(user.LogOn, password);
    									}
    									catch (InvalidOperationException)
    									{
    										// Occurs if a DirectoryEntry can't be opened because of the access problems
    									}
    									catch (OverflowException)
    									{
    										// Thrown if length in EncodedPassword.FromEncodedString(StringReference)
    									}
    									catch (System.Runtime.InteropServices.ExternalException)
    									{
    									}
    								}
    							});
    						if (found)
    							return user;
    					}
    				}

    		return null;
    	}

    	/// <summary>
    	/// Returns an empty string for a null domain, an entry that can't be read or a missing
    	/// value. Callers treat empty as a reason to skip the domain.
    	/// </summary>
    	private static string GetDistinguishedName(Domain domain)
    	{
    		if (domain != null)
    		{
    			DirectoryEntry entry = null;
    			SafeNativeCall(() => { entry = domain.GetDirectoryEntry(); });
    			if (entry != null)
    			{
    				PropertyValueCollection value = entry.Properties["distinguishedName"];
    				if (value != null)
    					try
    					{
    						return value.Value.ToString();
    					}
    					catch
    					{
    						// ignore inconvertible exceptions
    					}
    			}
    		}

    		return string.Empty; 
    	}

    	/// <summary>
    	/// Only the listed exception types are swallowed and every other type propagates. Lambdas
    	/// that assign captured locals leave them at their initial null or false when a call fails.
    	/// </summary>
    	private static void SafeNativeCall(Action action)
    	{
    		if (action == null)
    			throw new ArgumentNullException("action");

    		try
    		{
    			action();
    		}
    		catch (System.Runtime.InteropServices.COMException)
    		{
    			// From MSDN for object System.DirectoryServices.AccountManagement.PrincipalContext:
    			// COMException is an unexpected exception from the AD DS environment while querying.
    		}
    		catch (ActiveDirectoryOperationException)
    		{
    			// Thrown when an operation performed on an Active Directory object is not successful.
    		}
    		catch (ActiveDirectoryObjectNotFoundException)
    		{
    			// The Active Directory object being accessed could not be found.
    		}
    		catch (ActiveDirectoryServerDownException)
    		{
    			// The directory server could not be contacted.
    		}
    		catch (UnauthorizedAccessException)
    		{
    			// System.UnauthorizedAccessException:
    			//    The user attempting to access the Active Directory object does not have permission
    			//    and does not have an anonymous logon.
    		}
    		catch (System.Security.Authentication.AuthenticationException)
    		{
    			// System.Security.Authentication.AuthenticationException:
    			//    An exception was generated while attempting to authenticate the user or credentials.
    			//    Active Directory exception to tell the user that access to the operation requested
    			//    was denied because of insufficient access rights.
    		}
    		catch (System.DirectoryServices.Protocols.DirectoryException)
    		{
    		}
    		catch (PrincipalException)
    		{
    		}
    	}
    	#endregion
    }
}
