/*
 * Connects the review tool to a Team Foundation version control server and answers its questions
 * about files, changesets, shelvesets and linked work items. Almost every query goes through
 * CheckServer, which reuses or rebuilds an authenticated project collection for the current host
 * and user, resolves the VersionControlServer service lazily, and then runs a callback against it.
 * Revision IDs are either changeset numbers or strings that VCShelveset.Parse accepts; the array
 * overload of CheckServer routes each kind to its own callback. When an instance is disposed, it
 * parks its open connection in a static slot so that the next instance can take it over instead of
 * reconnecting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Xml;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources.Constants;
using Devart.ReviewAssistant.VersionControl;
using Devart.ReviewAssistant.WorkItems;
using Microsoft.TeamFoundation;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;
using Microsoft.VisualStudio.Services.Common;

namespace Devart.ReviewAssistant.TeamFoundation
{
	public partial class TfsConnection : VCConnection
	{
		/// <summary>
		/// Registers the work item handler once per application domain, the first time this type is
		/// used.
		/// </summary>
		static TfsConnection()
		{
			WorkItemService.RegisterShowWorkItemHandler(new TfsShowWorkItemHandler());
		}

		public TfsConnection(RepositoryInfo repositoryInfo, string workingDirectory) :
			base(repositoryInfo, workingDirectory)
		{
		}

		public override bool SupportsRelatedWorkItems => true;

		/// <summary>
		/// When true and no relative path is given, GetRevisionsInternal lists shelvesets instead
		/// of changeset history.
		/// </summary>
		public override bool UseShelvesets
		{
			get { return useShelvesets; }
			set { useShelvesets = value; }
		}

		protected override string CommandLineClientExe => string.Empty;

		/// <summary>
		/// Holds one idle connection left behind by a disposed instance; CheckServer moves it into
		/// tfsConnectionPair and clears this slot, so at most one instance owns it at a time. The
		/// string is the user name the connection was built for, or null for Windows or default
		/// credentials.
		/// </summary>
		private static Tuple<TfsTeamProjectCollection, string> sharedTfsConnectionPair;
		/// <summary>
		/// Connection owned by this instance; it is replaced whenever the host URI or the user
		/// changes.
		/// </summary>
		private Tuple<TfsTeamProjectCollection, string> tfsConnectionPair;
		private bool useShelvesets;
		/// <summary>
		/// Cached service of tfsConnectionPair, cleared by SetPromptTypeNever(bool) whenever that
		/// connection is released so that it is resolved again from the next connection.
		/// </summary>
		private VersionControlServer versionControlServer;

		#region VCConnection implementation

		protected override bool SupportsAuthentication => true;

		/// <summary>
		/// Converts a server item into a path relative to the repository root and maps the TFS
		/// change flags to a file operation.
		/// </summary>
		public static VCRevisionChange GetChange(string repositoryRemotePath, string serverItem, ChangeType changeType)
		{
			string path = GetRelativePath(repositoryRemotePath, serverItem);
			FileItemOperation changeKind = GetChangeKind(changeType);
			return new VCRevisionChange(path, changeKind);
		}

		/// <summary>
		/// Uses a throwaway collection that is not stored, so calling this does not change the
		/// cached connection; with prompt false, the credential prompt is switched off before
		/// authenticating.
		/// </summary>
		public override void Authenticate(bool prompt)
		{
			var uri = new Uri(string.IsNullOrEmpty(RepositoryInfo.Host) ? "https://localhost:8080/tfs/DefaultCollection" : RepositoryInfo.Host);
			TfsTeamProjectCollection pc = new TfsTeamProjectCollection(uri);
			if (!prompt)
				SetPromptTypeNever(pc);
			pc.EnsureAuthenticated();
		}

		protected override void CheckConnectionInternal(VCLogOnInfo logOnInfo)
		{
			// CheckServer itself authenticates and rejects a server with no authorized user, so
			// reaching the callback means the connection is usable.
			CheckServer(logOnInfo, vcs => CheckAuthorizedUser(vcs));
		}

		protected override void CheckVersionControlClient()
		{
			try
			{
				// Any failure to load the TFS client types, for example a missing assembly, is
				// reported as NotSupported.
				StaticTfsCheckMethod();
			}
			catch
			{
				throw new VCException(TfsConstants.NotSupported);
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			// Passing true keeps the live connection in the shared slot for reuse instead of
			// disposing it.
			if (disposing)
				SetPromptTypeNever(true);
		}

		protected override void DownloadFileToInternal(VCLogOnInfo logOnInfo, string relativeFilePath, string revisionId, string targetFilePath)
		{
			// A null or blank path downloads nothing and raises no error.
			if (relativeFilePath == null)
				return;
			relativeFilePath = relativeFilePath.Trim();
			if (relativeFilePath.Length == 0)
				return;
			string serverPath = GetServerPath(relativeFilePath);
			CheckServer(logOnInfo, vcs => DownloadFile(vcs, serverPath, revisionId, targetFilePath));
		}

		protected override VCRevisionChange[] GetChangesInternal(VCLogOnInfo logOnInfo, string[] revisionIds)
		{
			if (revisionIds == null || revisionIds.Length == 0)
				throw new ArgumentException(Errors.CannotObtainChangesWithoutParemeters, nameof(revisionIds));
			RevisionToChangesDictionary revisionChangesMap;
			string[] revisionsToRetrieve;
			// Only the revisions GetCachedChanges reports as still needed are fetched from the
			// server.
			GetCachedChanges(revisionIds, out revisionChangesMap, out revisionsToRetrieve);

			if (revisionsToRetrieve.Length > 0)
			{
				CheckServer(logOnInfo, revisionsToRetrieve,
				            (id, changeset) =>
				            {
					            // The changeset range can return the same ID only once, but this
					            // guard also keeps an entry that is already in the map.
					            if (!revisionChangesMap.ContainsKey(id))
					            {
						            var changes = new List<VCRevisionChange>();
						            revisionChangesMap.Add(id, changes);

						            if (changeset.Changes != null)
						            {
							            foreach (var change in changeset.Changes)
							            {
								            // Only file items that have a server path are
								            // recorded; folder changes are dropped.
								            if ((change.Item.ItemType == ItemType.File) && change.Item != null && change.Item.ServerItem != null)
								                changes.Add(GetChange(change.Item.ServerItem, change.ChangeType));
							            }
						            }
					            }
				            },
				            (id, shelveset) =>
				            {
					            // Several shelvesets can share one name when no owner is given, so
					            // only the first one found for an ID is recorded.
					            if (revisionChangesMap.ContainsKey(id))
						            return;
					            var changes = new List<VCRevisionChange>();
					            revisionChangesMap.Add(id, changes);

					            foreach (PendingSet pendingSet in versionControlServer.QueryShelvedChanges(shelveset))
					            {
						            foreach (PendingChange pendingChange in pendingSet.PendingChanges)
						            {
							            if ((pendingChange.ItemType == ItemType.File) && pendingChange.ServerItem != null)
								            changes.Add(GetChange(pendingChange.ServerItem, pendingChange.ChangeType));
						            }
					            }
				            }
					);
			}

			return MergeRevisionChanges(revisionChangesMap, revisionIds);
		}

		protected override string GetCurrentRevisionInternal(VCLogOnInfo logOnInfo, string filePath)
		{
			string revision = null;
			
			// Prefers the version recorded in the local workspace and falls back to the item's
			// latest changeset on the server when the path is not mapped or has no local version.
			CheckServer(logOnInfo, 
				vcs =>
				{
					Workspace workspace = vcs.TryGetWorkspace(filePath);
					if (workspace != null)
					{
						ItemSpec itemSpec = new ItemSpec(filePath, RecursionType.OneLevel);
						LocalVersion[][] localVersions = workspace.GetLocalVersions(new[] { itemSpec }, true);
						if (localVersions != null && localVersions.Length > 0)
						{
							LocalVersion[] files = localVersions[0];
							if (files != null && files.Length > 0)
							{
								// Only the first local version of the first item spec is used.
								revision = files[0].Version.ToString(CultureInfo.CurrentCulture);
								return;
							}
						}
					}
					Item item = vcs.GetItem(filePath);
					if (item != null)
					{
						revision = item.ChangesetId.ToString(CultureInfo.CurrentCulture);
						return;
					}
				});

			// The workspace-only revision marker is reported to callers as null.
			if (revision == TfsConstants.LocalWorkspaceRevision)
				return null;
			return revision;
		}

		protected override string GetParentRevisionIdInternal(VCLogOnInfo logOnInfo, string revisionId)
		{
			return RevisionHelper.GetParentRevisionId(revisionId);
		}

		protected override WorkItem[] GetRelatedWorkItemsInternal(VCLogOnInfo logOnInfo, string[] revisionIds)
		{
			if (revisionIds == null || revisionIds.Length == 0)
				throw new ArgumentException(Errors.CannotObtainChangesWithoutParemeters, nameof(revisionIds));

			// The sorted dictionary removes duplicates across revisions and returns work items in
			// ascending ID order.
			var workItems = new SortedDictionary<int, WorkItem>();

			// CheckServer queries the whole changeset range from the first to the last ID, so for
			// ["10", "15"] changesets 11 to 14 also arrive; this set drops them.
			HashSet<string> checkSet = new HashSet<string>(revisionIds);

			CheckServer(logOnInfo, revisionIds,
				(revisionId, changeset) =>
				{
					if (checkSet.Contains(revisionId))
					{
						foreach (var changesetWorkItem in changeset.WorkItems)
						{
							int workItemId = changesetWorkItem.Id;
							if (!workItems.ContainsKey(workItemId))
							{
								WorkItem workItem = new WorkItem { Id = workItemId, Uri = changesetWorkItem.Uri };
								workItems.Add(workItemId, workItem);
							}
						}
					}
				},
				(revisionId, shelveset) =>
				{
					if (checkSet.Contains(revisionId))
					{
						foreach (WorkItemCheckinInfo workItemInfo in shelveset.WorkItemInfo)
						{
							int workItemId = workItemInfo.WorkItem.Id;
							if (!workItems.ContainsKey(workItemId))
							{
								WorkItem workItem = new WorkItem { Id = workItemId, Uri = workItemInfo.WorkItem.Uri };
								workItems.Add(workItemId, workItem);
							}
						}
					}
				}
				);

			WorkItem[] result = new WorkItem[workItems.Count];
			workItems.Values.CopyTo(result, 0);

			return result;
		}

		protected override VCRevision[] GetRevisionsInternal(VCLogOnInfo logOnInfo, VCRevisionsFilter filter)
		{
			if (filter == null)
				throw new ArgumentNullException(nameof(filter));
			// Without a relative path the whole repository is listed, either from shelvesets or
			// from changeset history; with a path, the history of that one item is queried.
			if (string.IsNullOrEmpty(filter.RelativePath))
			{
				if (UseShelvesets)
					return GetRevisionsByShelvesets(logOnInfo, filter.MaxCount, filter.Author);
				return GetRevisionsByHistory(logOnInfo, filter);
			}
			List<VCRevision> result = new List<VCRevision>();
			var revisionsFilter = filter;
			CheckServer(logOnInfo,
				vcs =>
				{
					result.AddRange(GetRevisions(vcs, revisionsFilter.RelativePath,
						GetVersionSpec(revisionsFilter.ParentRevisionId),
						GetVersionSpec(revisionsFilter.StartDate),
						GetVersionSpec(revisionsFilter.EndDate),
						revisionsFilter.Author));
				});
			return result.ToArray();
		}

		protected override string[] GetAllFilesInternal(VCLogOnInfo logOnInfo)
		{
			var result = new List<string>();
			// A blank remote directory returns an empty list without contacting the server.
			if (string.IsNullOrWhiteSpace(RepositoryInfo.RemoteDirectory))
				return new string[0];
			CheckServer(logOnInfo, vcs =>
				        {
					        string serverPath = GetServerPath(null);
					        if (!string.IsNullOrEmpty(serverPath))
					        {
						        void action(Microsoft.TeamFoundation.VersionControl.Client.Item item)
						        {
							        // A DeletionId of 0 marks an item that is not deleted, so
							        // deleted files are skipped.
							        if (item.ItemType == ItemType.File && item.DeletionId.ToString(CultureInfo.InvariantCulture).Equals("0"))
								        result.Add(GetRelativePath(RepositoryInfo.RemoteDirectory, item.ServerItem));
						        }

						        TfsQueryHelper helper = new TfsQueryHelper(vcs, TfsTeamProjectCollection);
						        helper.ForEachItem(serverPath, RecursionType.Full, VersionSpec.Latest, action);
					        }
				        }
				);
			return result.ToArray();
		}
		#endregion

		#region Implementation

		/// <summary>
		/// Both paths are converted to backslashes before they are compared; if either is empty
		/// after trimming, the trimmed server item is returned unchanged.
		/// </summary>
		private static string GetRelativePath(string serverRepositoryLocation, string serverItem)
		{
			serverItem = PathHelper.TrimPath(serverItem);
			string location = PathHelper.TrimPath(serverRepositoryLocation);
			if (string.IsNullOrEmpty(location) || string.IsNullOrEmpty(serverItem))
				return serverItem;
			return PathHelper.GetRelativePath(location.Replace('/', '\\'), serverItem.Replace('/', '\\'));
		}

		/// <summary>
		/// NoInlining keeps the type load inside this method, so a missing TFS assembly fails
		/// inside the caller's try block and not when the caller is compiled.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
		private static void StaticTfsCheckMethod()
		{
			var x = typeof(TfsTeamProjectCollection);
			x.GetConstructors();
		}

		private static void DownloadFile(VersionControlServer vcs, string serverItem, string revision, string saveTo)
		{
			// An empty revision downloads nothing.
			if (!string.IsNullOrEmpty(revision))
			{
				var shelveset = VCShelveset.Parse(revision);
				if (shelveset != null)
				{
					// An empty author is passed as null rather than as an empty owner name.
					string itemOwner = string.IsNullOrEmpty(shelveset.Author) ? null : shelveset.Author;
					foreach (Shelveset localShelveset in vcs.QueryShelvesets(shelveset.Name, itemOwner))
					{
						var pendingSets = vcs.QueryShelvedChanges(localShelveset.Name, localShelveset.OwnerName, new[] { new ItemSpec(serverItem, RecursionType.None) }, true);
						foreach (var pendingSet in pendingSets)
						{
							foreach (PendingChange pendingChange in pendingSet.PendingChanges)
							{
								if ((pendingChange.ItemType == ItemType.File) && pendingChange.ServerItem != null)
								{
									// A base shelveset revision asks for the server version the
									// change was made against; an added file has none, so nothing
									// is written for it.
									if (shelveset.IsBase)
									{
										if (GetChangeKind(pendingChange.ChangeType) != FileItemOperation.Added)
											pendingChange.DownloadBaseFile(saveTo);
									}
									else
										pendingChange.DownloadShelvedFile(saveTo);
									// Stops after the first matching file change, so only one
									// download happens even if several shelvesets match.
									return;
								}
							}
						}
					}
					// A shelveset revision never falls through to the changeset lookup, even when
					// no matching change was found.
					return;
				}

				{
					var versionSpec = new ChangesetVersionSpec(revision);
					
					// Asks for at most one changeset that touches the item, up to the given
					// changeset, with its changes and download information.
					var changeSets = vcs.QueryHistory(
					    serverItem, versionSpec, 0, RecursionType.None, null,
					    null, versionSpec, 1, true, true, true);
					
					foreach (Changeset changeSet in changeSets)
					{
						var vcChange = changeSet.Changes[0];
						// A deleted or renamed-away file has no content at that changeset, so the
						// target file is not written.
						if ((vcChange.ChangeType & (ChangeType.Delete | ChangeType.SourceRename)) == 0)
							vcChange.Item.DownloadFile(saveTo);
						return;
					}
				}

			}
		}

		/// <summary>
		/// Formats the date in round-trip ISO 8601 form with the invariant culture before it is
		/// parsed as a version spec.
		/// </summary>
		private static VersionSpec GetVersionSpec(DateTime dt)
		{
			return VersionSpec.ParseSingleSpec(dt.ToString("o", CultureInfo.InvariantCulture), string.Empty);
		}

		/// <summary>
		/// Added wins over Removed when both apply. Rename|Delete gives Added, Edit alone gives Modified.
		/// </summary>
		private static FileItemOperation GetChangeKind(ChangeType changeType)
		{
			FileItemOperation changeKind = FileItemOperation.Modified;
			if ((changeType & (ChangeType.Delete | ChangeType.SourceRename)) != 0)
				changeKind = FileItemOperation.Removed;
			if ((changeType & (ChangeType.Add | ChangeType.Rename | ChangeType.Undelete)) != 0)
				changeKind = FileItemOperation.Added;
			return changeKind;
		}

		/// <summary>
		/// Both bounds are inclusive and a null bound is open; for example, a date equal to maxDate
		/// passes.
		/// </summary>
		private static bool IsDateInInterval(DateTime dateTime, DateTime? minDate, DateTime? maxDate)
		{
			if (minDate != null)
				if (dateTime < minDate.Value)
					return false;
			if (maxDate != null)
				if (dateTime > maxDate.Value)
					return false;
			return true;
		}

		/// <summary>
		/// Reads the newest changeset under the remote directory. It returns null, which means no
		/// revisions, when there is none, or when only an end date is set and that changeset is
		/// newer than it. If a start date is set and that changeset is newer than it, the start
		/// date becomes the changeset's creation date.
		/// </summary>
		private VCRevisionsFilter ApplyDatesToFilter(VCLogOnInfo logOnInfo, VCRevisionsFilter filter)
		{
			var startingDate = filter.StartDate;
			Changeset lastRevision = null;
			CheckServer(logOnInfo, 
				vcs =>
				{
					var prepared = vcs.QueryHistory(GetServerPath(null), VersionSpec.Latest,
					                                0, RecursionType.Full,
					                                null,
					                                null, null,
					                                1, true, false, true).Cast<Changeset>().FirstOrDefault();
					if (prepared != null)
						lastRevision = prepared;
				});

			if (lastRevision == null)
				return null;

			if (startingDate != null)
			{
				var dateTime = lastRevision.CreationDate;
				if (dateTime > startingDate)
					startingDate = lastRevision.CreationDate;
			}
			else if (filter.EndDate != null)
			{
				var dateTime = lastRevision.CreationDate;
				if (dateTime > filter.EndDate)
					return null;
			}   
			return new VCRevisionsFilter(filter, startingDate, filter.EndDate);
		}

		[MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
		private void SetPromptTypeNever(bool setAsShared)
		{
			// The version control service belongs to the connection being released, so it is
			// cleared first.
			versionControlServer = null;

			if (tfsConnectionPair == null)
				return;
			// Any previously parked connection is disposed, because the shared slot holds only
			// one.
			if (sharedTfsConnectionPair != null)
				sharedTfsConnectionPair.Item1.Dispose();

			if (setAsShared)
				sharedTfsConnectionPair = tfsConnectionPair;
			else
			{
				sharedTfsConnectionPair = null;
				tfsConnectionPair.Item1.Dispose();
			}
			tfsConnectionPair = null;
		}

		private VCRevisionChange GetChange(string serverItem, ChangeType changeType)
		{
			return GetChange(RepositoryInfo.RemoteDirectory, serverItem, changeType);
		}

		/// <summary>
		/// An empty author is normalized to null. PrepareVersionSpec may replace the filter with
		/// one whose dates are adjusted, and the lambda uses that adjusted filter.
		/// </summary>
		private VCRevision[] GetRevisionsByHistory(VCLogOnInfo logOnInfo, VCRevisionsFilter filter)
		{
			string author = filter.Author;
			if (author == string.Empty)
				author = null;
			VersionSpec versionFrom = null;
			VersionSpec versionTo = null;

			// False means the date range cannot hold any changeset, so the server is not queried
			// for history.
			if (!PrepareVersionSpec(logOnInfo, ref filter, ref versionFrom, ref versionTo))
			{
				return new VCRevision[0];
			}

			List<VCRevision> result = new List<VCRevision>();
			CheckServer(
				logOnInfo
				, vcs =>
				{
					string serverPath = GetServerPath(filter.RelativePath);

					var queryHelper = new TfsQueryHelper(vcs, TfsTeamProjectCollection);
					queryHelper.ForEachHistoryItem(
						serverPath
						, RecursionType.Full
						, VersionSpec.Latest
						, author
						, null
						, versionFrom
						, versionTo
						, int.MaxValue
						, filter.DescendantRevisionId
						, changeset =>
						{
							// Every change in a changeset is converted, folders included, in the
							// order the server returns them.
							var changes = new VCRevisionChange[changeset.Changes.Length];
							for (int i = 0; i < changes.Length; i++)
							{
								var change = changeset.Changes[i];
								changes[i] = GetChange(change.Item.ServerItem, change.ChangeType);
							}
							VCRevision revisionInfo = new VCRevision(
								changeset.ChangesetId.ToString(CultureInfo.CurrentCulture),
								changeset.OwnerDisplayName,
								changeset.CommitterDisplayName,
								changeset.CreationDate,
								changeset.Comment,
								changes);
							result.Add(revisionInfo);
						});
				});

			return result.ToArray();
		}

		private VCRevision[] GetRevisionsByShelvesets(VCLogOnInfo logOnInfo, int maxCount, string author)
		{
			if (author == string.Empty)
				author = null;
			List<VCRevision> revisions = new List<VCRevision>();
			CheckServer(logOnInfo, vcs => GetRevisions(vcs, revisions, author));

			// Arguments are swapped to sort newest first, so taking the head keeps the latest
			// entries; for example, five shelvesets with maxCount 3 return the three newest.
			revisions.Sort((a, b) => CompareRevisions(b, a));
			VCRevision[] result = new VCRevision[Math.Min(revisions.Count, maxCount)];
			revisions.CopyTo(0, result, 0, result.Length);
			return result;
		}

		private static int CompareRevisions(VCRevision a, VCRevision b) => DateTime.Compare(a.DateTime, b.DateTime);

		/// <summary>
		/// Joins the trimmed remote directory and a relative path with forward slashes and adds a
		/// separator only when neither side provides one. For example, "$/Proj" and "src\a.cs" give
		/// "$/Proj/src/a.cs". A null or empty path returns the directory itself.
		/// </summary>
		private string GetServerPath(string path)
		{
			string remoteDirectory = PathHelper.TrimPath(RepositoryInfo.RemoteDirectory ?? string.Empty);
			if (path == null)
				return remoteDirectory;
			path = PathHelper.TrimPath(path);
			if (path.Length == 0)
				return remoteDirectory;
			path = path.Replace('\\', '/');
			bool noSlash = (!string.IsNullOrEmpty(remoteDirectory) && remoteDirectory[remoteDirectory.Length - 1] == '/') || (path[0] == '/');
			if (!noSlash)
				path = '/' + path;
			return remoteDirectory + path;
		}

		/// <summary>
		/// Every server call funnels through here so that connection reuse, authentication and
		/// error translation happen in one place.
		/// </summary>
		private void CheckServer(VCLogOnInfo logOnInfo, Action<VersionControlServer> action)
		{
			try
			{
				if (tfsConnectionPair == null)
				{
					// Takes over a connection parked by a disposed instance before checking
					// whether it fits.
					tfsConnectionPair = sharedTfsConnectionPair;
					sharedTfsConnectionPair = null;
				}

				Uri uri = new Uri(string.IsNullOrEmpty(RepositoryInfo.Host) ? "https://localhost:8080/tfs/DefaultCollection" : RepositoryInfo.Host);
				string userName = (logOnInfo.UseWindowsAuthentication || string.IsNullOrEmpty(logOnInfo.User)) ? null : logOnInfo.User ?? string.Empty;
				// A new connection is built when there is none, the host differs, or the stored
				// user differs from the requested one.
				if ((tfsConnectionPair == null) || !tfsConnectionPair.Item1.Uri.Equals(uri) || (tfsConnectionPair.Item2 != logOnInfo.User))
				{
					// Releases the current connection without parking it, because it is about to
					// be replaced.
					SetPromptTypeNever(false);
					
					TfsTeamProjectCollection pc;
					if (logOnInfo.UseWindowsAuthentication || string.IsNullOrEmpty(logOnInfo.User))
					{
						pc = new TfsTeamProjectCollection(uri);
					}
					else
					{
						VssCredentials credentials = null;
						// HTTPS hosts get a service identity credential and other schemes get
						// Windows (NTLM) credentials, which send no password in the clear; Windows
						// authentication or a blank user falls back to default credentials.
						if (uri.Scheme.ToLowerInvariant() == "https")
						{
							credentials = new VssCredentials(new VssServiceIdentityCredential(logOnInfo.User, logOnInfo.Password));
						}
						else
						{
							credentials = new VssCredentials(new WindowsCredential(new NetworkCredential(logOnInfo.User, logOnInfo.Password)));
						}
						pc = new TfsTeamProjectCollection(uri, credentials);
					}
					// Stored before authenticating, so a failed attempt is still disposed by the
					// outer catch.
					tfsConnectionPair = new Tuple<TfsTeamProjectCollection, string>(pc, userName);
					try
					{
						// Prompts are turned off so that authentication fails with an exception
						// instead of showing a dialog.
						SetPromptTypeNever(pc);
						TfsTeamProjectCollection test = pc;
						var serverData = test.ServerDataProvider;
						pc.Authenticate();
					}
					catch (Exception ex)
					{
						string message = string.Format(CultureInfo.InvariantCulture, CommonStrings.FailedToAuthenticateWithServer, ex.Message, uri);
						// For a named user, the error text adds a hint that includes that user
						// name.
						if (userName != null)
							message += CommonStrings.UseLongFormLogin + userName;
						throw new VCException(message, ex);
					}
				}
				if (versionControlServer == null)
				{
					versionControlServer = tfsConnectionPair.Item1.GetService(typeof(VersionControlServer)) as VersionControlServer;
					if (versionControlServer == null)
						throw new VCException(TfsIntegrationHelper.VersionControlServiceNotFound);
					// A server that reports no authorized user is treated as unrecognized.
					if ((versionControlServer.AuthorizedUser == null) || (versionControlServer.AuthorizedUser.Trim().Length == 0))
						throw new VCException(TfsConstants.ServerNotRecognizedString);
				}
				action.Invoke(versionControlServer);
			}
			catch (Exception ex)
			{
				// After any failure the connection is disposed rather than reused, so the next
				// call reconnects from scratch.
				SetPromptTypeNever(false);
				// Network, server, argument, URI, XML and I/O errors are wrapped in VCException;
				// anything else is rethrown with its original stack.
				if ((ex is System.Net.WebException) || (ex is TeamFoundationServerException) ||
				    (ex is ArgumentException) || (ex is UriFormatException) || (ex is NotSupportedException) ||
				    (ex is XmlException) || (ex is IOException))
					throw new VCException(ex.Message, ex);
				throw;
			}
		}

		/// <summary>
		/// The parent revision becomes the lower changeset bound. Dates are applied only when there
		/// is no parent revision, and the caller's filter is replaced through ref by the adjusted
		/// copy.
		/// </summary>
		private bool PrepareVersionSpec(VCLogOnInfo logOnInfo, ref VCRevisionsFilter filter, ref VersionSpec versionFrom, ref VersionSpec versionTo)
		{
			versionFrom = string.IsNullOrEmpty(filter.ParentRevisionId) ? null : new ChangesetVersionSpec(filter.ParentRevisionId);
			versionTo = null;
			if (filter.StartDate == null && filter.EndDate == null)
				return true;

			filter = ApplyDatesToFilter(logOnInfo, filter);
			if (filter == null)
				return false;

			if (string.IsNullOrEmpty(filter.ParentRevisionId))
			{
				versionFrom = filter.StartDate.HasValue ? GetVersionSpec(filter.StartDate.Value) : null;
				versionTo = filter.EndDate.HasValue ? GetVersionSpec(filter.EndDate.Value) : null;
			}
			return true;
		}

		/// <summary>
		/// Parses each revision ID once. Base shelvesets are skipped, other shelvesets go to
		/// shelvesetAction, and the changesets go to changesetAction. Either callback may be null.
		/// </summary>
		private void CheckServer(VCLogOnInfo logOnInfo, string[] revisionIds, Action<string, Changeset> changesetAction,
		                         Action<string, Shelveset> shelvesetAction)
		{
			if (revisionIds == null || revisionIds.Length == 0)
				throw new ArgumentException(Errors.CannotObtainChangesWithoutParemeters, nameof(revisionIds));
			List<string> changesetRevisions = new List<string>(revisionIds.Length);
			List<Tuple<string, VCShelveset>> shelvesetRevisions = new List<Tuple<string, VCShelveset>>(1);
			foreach (string revisionAsString in revisionIds)
			{
				VCShelveset shelveset = VCShelveset.Parse(revisionAsString);
				if (shelveset != null)
				{
					if (!shelveset.IsBase)
						shelvesetRevisions.Add(Tuple.Create(revisionAsString, shelveset));
						// do nothing with base shelveset!
				}
				else
					changesetRevisions.Add(revisionAsString);
			}
			CheckServer(logOnInfo, 
				vcs =>
				{
					if (changesetRevisions.Count > 0)
					{
			            // The range spans from the first to the last changeset in the order given,
			            // so the callers' IDs must run from oldest to newest or the range comes
			            // out inverted.
			            VersionSpec versionSpecFrom = new ChangesetVersionSpec(changesetRevisions[0]);
			            VersionSpec versionSpecTo = new ChangesetVersionSpec(changesetRevisions[changesetRevisions.Count - 1]);

			            IEnumerable changeSets = vcs.QueryHistory(TfsConstants.FakeServerLocation, versionSpecTo, 0, RecursionType.Full,
				                                                      null, versionSpecFrom, versionSpecTo, int.MaxValue, true, true, false);
			            foreach (Changeset changeset in changeSets)
			            {
				            changesetAction?.Invoke(changeset.ChangesetId.ToString(CultureInfo.CurrentCulture), changeset);
			            }
					}
					foreach (Tuple<string, VCShelveset> pair in shelvesetRevisions)
					{
						string revision = pair.Item1;
						var shelveset = pair.Item2;
			            string itemOwner = string.IsNullOrEmpty(shelveset.Author) ? null : shelveset.Author;
			            // Every shelveset matching the name and owner invokes the callback with
			            // the same revision ID.
			            foreach (Shelveset localShelveset in vcs.QueryShelvesets(shelveset.Name, itemOwner))
			            {
				            shelvesetAction?.Invoke(revision, localShelveset);
			            }
					}
				});
		}

		/// <summary>
		/// A collection without client credentials is left as it is.
		/// </summary>
		private void SetPromptTypeNever(TfsTeamProjectCollection tpc)
		{
			if (tpc.ClientCredentials == null)
				return;

			tpc.ClientCredentials.PromptType = CredentialPromptType.DoNotPrompt;
		}

		private static void CheckAuthorizedUser(VersionControlServer versionControlServer)
		{
		}
		#endregion
	}
}
