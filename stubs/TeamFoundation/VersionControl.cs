// Stand-in for Microsoft.TeamFoundation.VersionControl.Client: the version control service, its
// items, changesets, shelvesets and pending changes, and the check-in policy base, as far as Devart.ReviewAssistant.VisualStudio.StandardVcs
// uses them. The service and workspace come only from a server, so their members and every
// download throw NotSupportedException.
using System;
using System.Collections;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Microsoft.TeamFoundation.VersionControl.Client
{
	public enum RecursionType
	{
		None,
		OneLevel,
		Full
	}

	/// <summary>
	/// Only File is defined here; the library's enum also has Any and Folder.
	/// </summary>
	public enum ItemType
	{
		File = 2
	}

	[Flags]
	public enum ChangeType
	{
		Add = 2,
		Rename = 16,
		Delete = 32,
		Undelete = 64,
		SourceRename = 2048
	}

	[Flags]
	public enum ShelvingOptions
	{
		Replace = 1
	}

	public abstract class VersionSpec
	{
		public static VersionSpec Latest { get; } = new LatestVersionSpec();

		/// <summary>
		/// The library parses a spec such as a changeset number without a server; this stub throws.
		/// </summary>
		public static VersionSpec ParseSingleSpec(string versionSpec, string user) => throw NotAvailable.Error();
	}

	public sealed class LatestVersionSpec : VersionSpec
	{
	}

	public sealed class ChangesetVersionSpec : VersionSpec
	{
		/// <summary>
		/// The changeset argument is dropped here; the library keeps it as the spec's changeset
		/// number.
		/// </summary>
		public ChangesetVersionSpec(string changeset)
		{
		}
	}

	public class ItemSpec
	{
		/// <summary>
		/// Both arguments are ignored here; the library keeps the item and recursion type on the
		/// spec.
		/// </summary>
		public ItemSpec(string item, RecursionType recursionType)
		{
		}
	}

	public class VersionControlServer
	{
		private VersionControlServer()
		{
		}

		public string AuthorizedUser => throw NotAvailable.Error();

		public VersionControlArtifactProvider ArtifactProvider => throw NotAvailable.Error();

		public Workspace TryGetWorkspace(string localPath) => throw NotAvailable.Error();

		public Item GetItem(string path) => throw NotAvailable.Error();

		public ItemSet GetItems(string path, VersionSpec version, RecursionType recursion) => throw NotAvailable.Error();

		public Shelveset[] QueryShelvesets(string shelvesetName, string shelvesetOwner) => throw NotAvailable.Error();

		public PendingSet[] QueryShelvedChanges(Shelveset shelveset) => throw NotAvailable.Error();

		public PendingSet[] QueryShelvedChanges(string shelvesetName, string shelvesetOwner, ItemSpec[] itemSpecs, bool includeDownloadInfo) => throw NotAvailable.Error();

		public IEnumerable QueryHistory(string path, VersionSpec version, int deletionId, RecursionType recursion, string user,
			VersionSpec versionFrom, VersionSpec versionTo, int maxCount, bool includeChanges, bool slotMode, bool includeDownloadInfo) => throw NotAvailable.Error();
	}

	public class VersionControlArtifactProvider
	{
		private VersionControlArtifactProvider()
		{
		}

		public Changeset GetChangeset(Uri artifactUri) => throw NotAvailable.Error();
	}

	public class Workspace
	{
		private Workspace()
		{
		}

		public VersionControlServer VersionControlServer { get; private set; }

		public string OwnerName { get; private set; }

		public LocalVersion[][] GetLocalVersions(ItemSpec[] items, bool sortByLocalItem) => throw NotAvailable.Error();

		public int Shelve(Shelveset shelveset, PendingChange[] changes, ShelvingOptions options) => throw NotAvailable.Error();
	}

	public sealed class LocalVersion
	{
		private LocalVersion()
		{
		}

		public int Version { get; private set; }
	}

	public sealed class ItemSet
	{
		private ItemSet()
		{
		}

		public Item[] Items { get; private set; }
	}

	public sealed class Item
	{
		private Item()
		{
		}

		public int ChangesetId { get; private set; }

		public ItemType ItemType { get; private set; }

		public string ServerItem { get; private set; }

		public int DeletionId { get; private set; }

		public void DownloadFile(string localFileName) => throw NotAvailable.Error();
	}

	public sealed class Change
	{
		private Change()
		{
		}

		public Item Item { get; private set; }

		public ChangeType ChangeType { get; private set; }
	}

	public sealed class Changeset
	{
		private Changeset()
		{
		}

		public int ChangesetId { get; private set; }

		public Change[] Changes { get; private set; }

		public WorkItem[] WorkItems { get; private set; }

		public string Owner { get; private set; }

		public string OwnerDisplayName { get; private set; }

		public string CommitterDisplayName { get; private set; }

		public DateTime CreationDate { get; private set; }

		public string Comment { get; private set; }
	}

	public sealed class Shelveset
	{
		/// <summary>
		/// The server argument is ignored here, unlike the library's shelveset, which keeps it.
		/// </summary>
		public Shelveset(VersionControlServer versionControlServer, string name, string owner)
		{
			Name = name;
			OwnerName = owner;
		}

		public string Name { get; private set; }

		public string OwnerName { get; private set; }

		public DateTime CreationDate { get; private set; }

		public string Comment { get; private set; }

		public WorkItemCheckinInfo[] WorkItemInfo { get; set; }
	}

	public sealed class WorkItemCheckinInfo
	{
		private WorkItemCheckinInfo()
		{
		}

		public WorkItem WorkItem { get; private set; }
	}

	public sealed class PendingSet
	{
		private PendingSet()
		{
		}

		public PendingChange[] PendingChanges { get; private set; }
	}

	public sealed class PendingChange
	{
		private PendingChange()
		{
		}

		public ItemType ItemType { get; private set; }

		public ChangeType ChangeType { get; private set; }

		public string ServerItem { get; private set; }

		public string LocalItem { get; private set; }

		public bool IsFolder { get; private set; }

		public void DownloadBaseFile(string localFileName) => throw NotAvailable.Error();

		public void DownloadShelvedFile(string localFileName) => throw NotAvailable.Error();
	}

	public interface IPendingCheckinPendingChanges
	{
		PendingChange[] CheckedPendingChanges { get; }

		Workspace Workspace { get; }
	}

	public interface IPendingCheckinWorkItems
	{
		WorkItemCheckinInfo[] CheckedWorkItems { get; }
	}

	public interface IPendingCheckin
	{
		IPendingCheckinPendingChanges PendingChanges { get; }

		IPendingCheckinWorkItems WorkItems { get; }
	}

	public interface IPolicyEditArgs
	{
	}

	public class PolicyFailure
	{
		/// <summary>
		/// The policy argument is dropped here; the library exposes it as the failure's Policy.
		/// </summary>
		public PolicyFailure(string message, PolicyBase policy)
		{
			Message = message;
		}

		public string Message { get; }
	}

	/// <summary>
	/// The base of check-in policies. The IDE creates a policy, hands it the pending check-in and
	/// calls Evaluate; nothing does that here.
	/// </summary>
	[Serializable]
	public abstract class PolicyBase
	{
		/// <summary>
		/// Nothing assigns this field, since this stub has no Initialize method like the library's,
		/// so PendingCheckin always returns null.
		/// </summary>
		[NonSerialized]
		private IPendingCheckin pendingCheckin;

		protected PolicyBase()
		{
		}

		public abstract bool CanEdit { get; }

		public abstract string Description { get; }

		public virtual string InstallationInstructions { get; set; }

		public abstract string Type { get; }

		public abstract string TypeDescription { get; }

		protected IPendingCheckin PendingCheckin => pendingCheckin;

		public virtual void Activate(PolicyFailure failure)
		{
		}

		public virtual void DisplayHelp(PolicyFailure failure)
		{
		}

		public abstract bool Edit(IPolicyEditArgs policyEditArgs);

		public abstract PolicyFailure[] Evaluate();
	}
}
