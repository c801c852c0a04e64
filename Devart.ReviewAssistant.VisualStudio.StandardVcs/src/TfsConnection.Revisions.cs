using System;
using System.Collections.Generic;
using System.Globalization;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.VersionControl;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.VersionControl.Client;

namespace Devart.ReviewAssistant.TeamFoundation
{
	public partial class TfsConnection
	{
		/// <summary>
		/// The collection of the connection CheckServer holds; null before the first server call.
		/// </summary>
		private TfsTeamProjectCollection TfsTeamProjectCollection => tfsConnectionPair?.Item1;

		private static VersionSpec GetVersionSpec(string revisionId)
		{
			return string.IsNullOrEmpty(revisionId) ? null : new ChangesetVersionSpec(revisionId);
		}

		private static VersionSpec GetVersionSpec(DateTime? dateTime)
		{
			return dateTime.HasValue ? GetVersionSpec(dateTime.Value) : null;
		}

		/// <summary>
		/// The changesets that touched the path, newest first, from the parent revision (or else the
		/// start) to the end. An empty author means any author.
		/// </summary>
		private IEnumerable<VCRevision> GetRevisions(VersionControlServer vcs, string relativePath, VersionSpec parent,
			VersionSpec start, VersionSpec end, string author)
		{
			var result = new List<VCRevision>();
			foreach (Changeset changeset in vcs.QueryHistory(GetServerPath(relativePath), VersionSpec.Latest, 0, RecursionType.Full,
				string.IsNullOrEmpty(author) ? null : author, parent ?? start, end, int.MaxValue, false, false, false))
			{
				result.Add(new VCRevision(changeset.ChangesetId.ToString(CultureInfo.CurrentCulture), changeset.OwnerDisplayName,
					changeset.CommitterDisplayName, changeset.CreationDate, changeset.Comment));
			}
			return result;
		}

		/// <summary>
		/// Adds the shelvesets of the author (of every owner when null) as revisions.
		/// </summary>
		private static void GetRevisions(VersionControlServer vcs, List<VCRevision> revisions, string author)
		{
			foreach (Shelveset shelveset in vcs.QueryShelvesets(null, author))
			{
				string revisionId = VCShelveset.ToRevisionId(shelveset.Name, shelveset.OwnerName);
				revisions.Add(new VCRevision(revisionId, shelveset.Name, shelveset.OwnerName, shelveset.CreationDate, shelveset.Comment));
			}
		}
	}
}
