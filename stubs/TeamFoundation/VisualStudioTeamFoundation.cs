// Stand-in for Microsoft.VisualStudio.TeamFoundation.WorkItemTracking and
// Microsoft.VisualStudio.TeamFoundation.VersionControl, the Team Explorer parts that ship with the
// IDE: its work item documents and its History window, as far as Devart.ReviewAssistant.VisualStudio.StandardVcs uses them. They exist only
// inside the IDE, so the document service throws NotSupportedException and there is no History
// window (VersionControlExt.Instance, which Devart.ReviewAssistant.VisualStudio.StandardVcs reads by reflection, is null).
using System;

namespace Microsoft.VisualStudio.TeamFoundation.WorkItemTracking
{
	using Microsoft.TeamFoundation;
	using Microsoft.TeamFoundation.WorkItemTracking.Client;

	public interface IWorkItemTrackingDocument
	{
		void Release(object lockHolder);
	}

	public interface IWorkItemDocument : IWorkItemTrackingDocument
	{
		WorkItem Item { get; }
	}

	public interface IResultsDocument : IWorkItemTrackingDocument
	{
		int[] SelectedItemIds { get; }
	}

	public sealed class DocumentService
	{
		private DocumentService()
		{
		}

		public IWorkItemTrackingDocument FindDocument(string documentMoniker, object lockHolder) => throw NotAvailable.Error();
	}
}

namespace Microsoft.VisualStudio.TeamFoundation.VersionControl
{
	public sealed class VersionControlHistoryChangesetItem
	{
		private VersionControlHistoryChangesetItem()
		{
		}

		public int ChangesetId { get; private set; }

		public string Owner { get; private set; }

		public DateTime CreationDate { get; private set; }

		public string Comment { get; private set; }
	}

	public sealed class HistoryWindow
	{
		private HistoryWindow()
		{
		}

		public VersionControlHistoryChangesetItem[] SelectedChangesets { get; private set; }
	}

	public sealed class HistoryExt
	{
		private HistoryExt()
		{
		}

		public HistoryWindow ActiveWindow { get; private set; }
	}

	public sealed class VersionControlExt
	{
		private VersionControlExt()
		{
		}

		internal static VersionControlExt Instance => null;

		public HistoryExt History { get; private set; }
	}
}
