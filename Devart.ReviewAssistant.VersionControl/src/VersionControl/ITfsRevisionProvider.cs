using System;

using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.WorkItems;

namespace Devart.ReviewAssistant.VersionControl
{
    /// <summary>
    /// Gets revision IDs and working items associated with documents.
    /// </summary>
    public interface ITfsRevisionProvider
    {
        /// <summary>
        /// Gets information about active repository.
        /// </summary>
        RepositoryInfo ActiveRepositoryInfo { get; }

        /// <summary>
        /// Gets a value indicating whether selected changesets are in History changes window.
        /// </summary>
        bool HistoryWindowHasSelectedChangesets { get; }

        /// <summary>
        /// Gets or sets a service provider.
        /// </summary>
        IServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// Gets the revision IDs for the specified context.
        /// </summary>
        /// <param name="context">The context string.</param>
        /// <returns>The revisions.</returns>
        VCRevision[] GetRevisions(string context);

        /// <summary>
        /// Gets the selected work items count.
        /// </summary>
        /// <param name="documentFullName">Name of the document.</param>
        /// <returns>The selected work items count.</returns>
        int GetSelectedWorkItemsCount(string documentFullName);

        /// <summary>
        /// Gets the work item from document.
        /// </summary>
        /// <param name="documentFullName">Name of the document.</param>
        /// <returns>The work item associated with the document.</returns>
        WorkItem GetWorkItemFromDocument(string documentFullName);
    }
}
