using System;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace Devart.ReviewAssistant.TeamFoundation
{
	/// <summary>
	/// Walks the items and the history of a server path of one collection.
	/// </summary>
	internal class TfsQueryHelper
	{
		private readonly VersionControlServer versionControlServer;

		public TfsQueryHelper(VersionControlServer versionControlServer, TfsTeamProjectCollection teamProjectCollection)
		{
			this.versionControlServer = versionControlServer;
		}

		public void ForEachItem(string path, RecursionType recursion, VersionSpec version, Action<Item> action)
		{
			foreach (Item item in versionControlServer.GetItems(path, version, recursion).Items)
				action(item);
		}

		/// <summary>
		/// Changesets come newest first, with their changes. Without an end version, a descendant
		/// revision ends the range at that changeset.
		/// </summary>
		public void ForEachHistoryItem(string path, RecursionType recursion, VersionSpec version, string user, int? deletionId,
			VersionSpec versionFrom, VersionSpec versionTo, int maxCount, string descendantRevisionId, Action<Changeset> action)
		{
			if (versionTo == null && !string.IsNullOrEmpty(descendantRevisionId))
				versionTo = new ChangesetVersionSpec(descendantRevisionId);
			foreach (Changeset changeset in versionControlServer.QueryHistory(path, version, deletionId ?? 0, recursion, user,
				versionFrom, versionTo, maxCount, true, false, false))
				action(changeset);
		}
	}
}
