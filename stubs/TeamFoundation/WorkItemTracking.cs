// Stand-in for Microsoft.TeamFoundation.WorkItemTracking.Client and .Controls: the work item
// store, work items and their links, and the host that shows a work item, as far as Devart.ReviewAssistant.VisualStudio.StandardVcs uses them.
// Work items only come from a server, so the store throws NotSupportedException.
using System;
using System.Collections.Generic;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
	public sealed class WorkItemStore
	{
		private WorkItemStore()
		{
		}

		public WorkItem GetWorkItem(int id) => throw NotAvailable.Error();

		public WorkItem GetWorkItem(Uri uri) => throw NotAvailable.Error();
	}

	public sealed class WorkItem
	{
		private WorkItem()
		{
		}

		public int Id { get; private set; }

		public string Title { get; private set; }

		public Uri Uri { get; private set; }

		public IList<Link> Links { get; private set; }
	}

	public abstract class Link
	{
	}

	public sealed class ExternalLink : Link
	{
		private ExternalLink()
		{
		}

		public string LinkedArtifactUri { get; private set; }
	}
}

namespace Microsoft.TeamFoundation.WorkItemTracking.Controls
{
	using Microsoft.TeamFoundation.WorkItemTracking.Client;

	public interface IWorkItemControlHost
	{
		void ShowWorkItem(WorkItem workItem);
	}
}
