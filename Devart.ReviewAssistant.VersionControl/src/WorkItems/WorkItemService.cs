using System;
using System.Collections.Generic;

namespace Devart.ReviewAssistant.WorkItems
{
    /// <summary>
    /// Defines a service used to communicate with ITS.
    /// </summary>
    public static class WorkItemService
    {
        /// <summary>
        /// Handlers are keyed by upper-cased URI scheme, and a later registration for the same
        /// scheme replaces the earlier one.
        /// </summary>
        private static Dictionary<string, IShowWorkItemHandler> showWorkItemHandlers;

        public static IServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// Defines a work item link and opens it.
        /// </summary>
        /// <param name="workItem">Work item to navigate to.</param>
        public static void NavigateToWorkItem(WorkItem workItem)
        {
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem");
            }

            if (showWorkItemHandlers == null)
            {
                throw new InvalidOperationException("No active work item handler found. Register an IShowWorkItemHandler.");
            }

            // A null Uri throws NullReferenceException, and a scheme with no registered handler
            // throws KeyNotFoundException.
            IShowWorkItemHandler handler = showWorkItemHandlers[workItem.Uri.Scheme.ToUpperInvariant()];
            handler.NavigateToWorkItem(workItem);
        }

        /// <summary>
        /// Registers a work item handler.
        /// </summary>
        /// <param name="handler">The handler to register.</param>
        public static void RegisterShowWorkItemHandler(IShowWorkItemHandler handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            if (showWorkItemHandlers == null)
            {
                showWorkItemHandlers = new Dictionary<string, IShowWorkItemHandler>();
            }

            string scheme = handler.WorkItemUriScheme.ToUpperInvariant();
            // The provider is copied at registration time, so setting ServiceProvider later does
            // not update handlers already registered.
            handler.ServiceProvider = ServiceProvider;
            showWorkItemHandlers[scheme] = handler;
        }
    }
}
