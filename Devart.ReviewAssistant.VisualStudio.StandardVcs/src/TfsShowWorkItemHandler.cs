namespace Devart.ReviewAssistant.TeamFoundation
{
    using System;
    using Devart.ReviewAssistant.Common;
    using Devart.ReviewAssistant.WorkItems;
    using Microsoft.TeamFoundation.Client;
    using Microsoft.TeamFoundation.WorkItemTracking.Client;
    using Microsoft.TeamFoundation.WorkItemTracking.Controls;
    using Microsoft.VisualStudio.TeamFoundation.WorkItemTracking;
    using WorkItem = WorkItems.WorkItem;

    /// <summary>
    /// Opens the detail window form for a given work item.
    /// </summary>
    public class TfsShowWorkItemHandler : IShowWorkItemHandler
    {
        private IServiceProvider _serviceProvider;

        /// <summary>
        /// Gets or sets the visual studio service provider.
        /// </summary>
        /// <value>The visual studio service provider.</value>
        public IServiceProvider ServiceProvider
        {
            get
            {
                // Reading the provider before it is set throws instead of returning null, so a
                // missing setup fails at once.
                if (_serviceProvider == null)
                {
                    throw new InvalidOperationException(AssemblyResources.ServicesMustBeInitializedException);
                }

                return _serviceProvider;
            }

            set
            {
                _serviceProvider = value;
            }
        }

        /// <summary>
        /// Gets the WorkItem scheme.
        /// </summary>
        public string WorkItemUriScheme
        {
            // The URI scheme this handler answers to comes from the shared constants.
            get { return Constants.UriWorkItem; }
        }

        /// <summary>
        /// Opens the work item details window.
        /// </summary>
        /// <param name="workItem">The work item.</param>
        /// <exception cref="System.ArgumentNullException">Argument is null - workItem.</exception>
        public void NavigateToWorkItem(WorkItem workItem)
        {
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem");
            }

            // The item is loaded again from the server by its Uri, so the view shows the stored
            // state rather than the fields copied into the tool's work item.
            TfsTeamProjectCollection projectPicker = TeamFoundationContextHelper.GetCurrentTeamProjectCollection(this.ServiceProvider, true);
            WorkItemStore store = projectPicker.GetService<WorkItemStore>();
            var tfsWorkItem = store.GetWorkItem(workItem.Uri);
            // The DocumentService is cast to IWorkItemControlHost, so that service must implement
            // the interface or the cast throws.
            var documentService = (IWorkItemControlHost)this.ServiceProvider.GetService(typeof(DocumentService));

            // open the workItem details window in VS
            documentService.ShowWorkItem(tfsWorkItem);
        }
    }
}
