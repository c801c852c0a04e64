namespace Devart.ReviewAssistant.TeamFoundation
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Windows.Forms;
    using Devart.ReviewAssistant.Common;
    using Devart.ReviewAssistant.VersionControl;
    using Microsoft.TeamFoundation.Client;
    using Microsoft.TeamFoundation.VersionControl.Client;
    using Microsoft.TeamFoundation.WorkItemTracking.Client;
    using Microsoft.VisualStudio.TeamFoundation.VersionControl;
    using Microsoft.VisualStudio.TeamFoundation.WorkItemTracking;
    using RepositoryInfo = Models.RepositoryInfo;
    using VCRevision = VersionControl.VCRevision;

    /// <summary>
    /// Provides version control system specific functionality regarding revision comparison.
    /// </summary>
    public class TfsRevisionProvider : ITfsRevisionProvider
    {
        /// <summary>
        /// Private key object passed to FindDocument and then to Release, so this class takes and
        /// drops its own hold on a document without touching holds taken by others.
        /// </summary>
        private readonly object _activeDocumentMonikerReleaseKey = new object();
        private IServiceProvider _serviceProvider;
        private VersionControlExt _versionControlExt;

        /// <summary>
        /// Gets the information of the ActiveRepository.
        /// </summary>
        public RepositoryInfo ActiveRepositoryInfo
        {
            get
            {
                // The second argument is true, as at every other call here; the collection's Uri
                // becomes the repository host.
                TfsTeamProjectCollection currentTeamFoundationServerInstance = TeamFoundationContextHelper.GetCurrentTeamProjectCollection(this.ServiceProvider, true);
                return new RepositoryInfo
                {
                    Host = currentTeamFoundationServerInstance.Uri.ToString(),
                    Type = RepositoryType.TFS
                };
            }
        }

        /// <summary>
        /// Gets a value indicating whether the History Window has selected changesets
        /// </summary>
        public bool HistoryWindowHasSelectedChangesets
        {
            get
            {
                // The window is looked up twice; each lookup returns the cached instance once the
                // first one has set it.
                return this.GetVersionControlToolWindow() != null &&
                       this.GetVersionControlToolWindow().History.ActiveWindow.SelectedChangesets.Length > 0;
            }
        }

        /// <summary>
        /// Gets or sets the visual studio service provider.
        /// </summary>
        /// <value>The visual studio service provider.</value>
        public IServiceProvider ServiceProvider
        {
            get
            {
                // Reading the provider before it is set throws instead of returning null, so
                // callers learn at once that the services were not initialized.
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
        /// Returns the version control tool window.
        /// </summary>
        /// <returns>The Version Control tool window.</returns>
        private VersionControlExt GetVersionControlToolWindow()
        {
            if (_versionControlExt == null)
            {
                // The tool window is reached through the non-public static Instance property by
                // reflection, and the result is cached in the field after the first lookup.
                PropertyInfo property = typeof(VersionControlExt).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static);
                _versionControlExt = (VersionControlExt)property.GetValue(null, null);
            }

            return _versionControlExt;
        }

        /// <summary>
        /// Retrieves all VC revisions for a given context depending on the IDE.
        /// </summary>
        /// <param name="context">A VS specific context.</param>
        /// <returns>Array of revisions.</returns>
        public VCRevision[] GetRevisions(string context)
        {
            // Both null and empty input raise ArgumentNullException.
            if (string.IsNullOrEmpty(context))
            {
                throw new ArgumentNullException("context");
            }

            // The history window context is matched ignoring case; any other value is treated as a
            // document moniker.
            if (context.Equals(Constants.ContextVersionControlHistoryWindow, StringComparison.OrdinalIgnoreCase))
            {
                return this.GetVersionControlWindowSelectedRevisions();
            }

            WorkItem workItem = this.GetTfsWorkItemFromDocument(context);
            if (workItem != null)
            {
                return this.GetRevisions(workItem);
            }

            // An unmatched context, or a document that yields no work item, gives an empty array
            // rather than null.
            return new VCRevision[0];
        }

        /// <summary>
        /// Returns the count of the selected items in a result document.
        /// </summary>
        /// <param name="documentFullName">The full name of the document associated with the result.</param>
        /// <returns>The count of the selected items. Returns 0 if the source document is not a result document.</returns>
        public int GetSelectedWorkItemsCount(string documentFullName)
        {
            IResultsDocument document = GetActiveDocumentMoniker(documentFullName) as IResultsDocument;
            if (document != null)
            {
                // Counts every selected row, while GetTfsWorkItemFromDocument only resolves a work
                // item when exactly one row is selected.
                return document.SelectedItemIds.Length;
            }

            return 0;
        }

        /// <summary>
        /// Retrieves a WorkItem for a given document.
        /// </summary>
        /// <param name="documentFullName">The full name of the target document.</param>
        /// <returns>The WorkItem.</returns>
        public Devart.ReviewAssistant.WorkItems.WorkItem GetWorkItemFromDocument(string documentFullName)
        {
            WorkItem tfsWorkItem = this.GetTfsWorkItemFromDocument(documentFullName);
            if (tfsWorkItem != null)
            {
                // Only Id, Title and Uri are copied into the tool's own work item type.
                var workItem = new Devart.ReviewAssistant.WorkItems.WorkItem
                               {
                                   Id = tfsWorkItem.Id,
                                   Title = tfsWorkItem.Title,
                                   Uri = tfsWorkItem.Uri
                               };

                return workItem;
            }

            return null;
        }

        /// <summary>
        /// Retrieves a TFS WorkItem from a given document.
        /// </summary>
        /// <param name="activeDocumentMoniker">The document name.</param>
        /// <returns>TFS WorkItem object.</returns>
        public WorkItem GetTfsWorkItemFromDocument(string activeDocumentMoniker)
        {
            IWorkItemTrackingDocument document = this.GetActiveDocumentMoniker(activeDocumentMoniker);

            // A work item document yields its item directly, with no server round trip.
            IWorkItemDocument workItemDocument = document as IWorkItemDocument;
            if (workItemDocument != null)
            {
                return workItemDocument.Item;
            }

            IResultsDocument resultDocument = document as IResultsDocument;
            // A results list yields a work item only when exactly one row is selected; zero or
            // several selections give null.
            if (resultDocument != null && resultDocument.SelectedItemIds.Length == 1)
            {
                TfsTeamProjectCollection projectPicker = TeamFoundationContextHelper.GetCurrentTeamProjectCollection(this.ServiceProvider, true);
                WorkItemStore store = projectPicker.GetService<WorkItemStore>();

                // The selected id is fetched from the server's work item store.
                return store.GetWorkItem(resultDocument.SelectedItemIds[0]);
            }

            return null;
        }

        /// <summary>
        /// Orders changesets by ascending id, so lower numbers come first.
        /// </summary>
        private static int CompareChangesetItemIds(Changeset lhs, Changeset rhs)
        {
            return lhs.ChangesetId.CompareTo(rhs.ChangesetId);
        }

        private static VCRevision GetChangesetRevision(Changeset item)
        {
            string id = item.ChangesetId.ToString(CultureInfo.InvariantCulture);
            // The changeset id is used twice, as both arguments, and is formatted with the
            // invariant culture, so 1234 never gains a group separator.
            return new VCRevision(id, id, item.Owner, item.CreationDate, item.Comment);
        }

        /// <summary>
        /// Retrieves all VC revisions for a given WorkItem.
        /// </summary>
        /// <param name="workItem">A WorkItem instance.</param>
        /// <returns>Array of revisions.</returns>
        private VCRevision[] GetRevisions(WorkItem workItem)
        {
            TfsTeamProjectCollection projectPicker = TeamFoundationContextHelper.GetCurrentTeamProjectCollection(this.ServiceProvider, true);
            VersionControlServer versionControl = (VersionControlServer)projectPicker.GetService(typeof(VersionControlServer));
            ExternalLink externalLink;
            var changesets = new List<Changeset>();
            // Only external links whose decoded artifact type is exactly "Changeset"
            // (case-sensitive) are kept; links to other artifacts are skipped.
            foreach (Link link in workItem.Links)
            {
                externalLink = link as ExternalLink;
                if (externalLink != null)
                {
                    var artifactId = Microsoft.VisualStudio.Services.Common.LinkingUtilities.DecodeUri(externalLink.LinkedArtifactUri);
                    if (string.Equals(artifactId.ArtifactType, "Changeset", StringComparison.Ordinal))
                    {
                        // Each matching changeset is fetched from the server one link at a time.
                        changesets.Add(versionControl.ArtifactProvider.GetChangeset(new Uri(externalLink.LinkedArtifactUri)));
                    }
                }
            }

            // Sorted by id, so the revisions come out in ascending changeset order whatever the
            // link order was.
            changesets.Sort(CompareChangesetItemIds);
            return changesets.ConvertAll(GetChangesetRevision).ToArray();
        }

        private IWorkItemTrackingDocument GetActiveDocumentMoniker(string activeDocumentMoniker)
        {
            // Reads the field directly, so an unset provider gives a NullReferenceException here
            // rather than the InvalidOperationException from the property.
            DocumentService documentService = (DocumentService)_serviceProvider.GetService(typeof(DocumentService));

            // Get the TFSDocument instance that holds the current work item.
            IWorkItemTrackingDocument document = documentService.FindDocument(activeDocumentMoniker, _activeDocumentMonikerReleaseKey);

            // Now immediately release it, using the associated object as a key again.
            if (document != null)
            {
                document.Release(_activeDocumentMonikerReleaseKey);
            }

            // The document is returned after its hold has been released, so callers read its state
            // straight away and do not keep it.
            return document;
        }

        private VCRevision[] GetVersionControlWindowSelectedRevisions()
        {
            // Get the active version control window
            VersionControlHistoryChangesetItem[] selectedChangesets = this.GetVersionControlToolWindow().History.ActiveWindow.SelectedChangesets;
            // With nothing selected, an empty array is returned rather than null.
            if (selectedChangesets.Length > 0)
            {
                // Retrieve the revision numbers of the current selection in order
                var selectedRevisions = new VCRevision[selectedChangesets.Length];
                // i fills the result from the front while j reads the selection from the back, so
                // the result is the selection reversed; with three selected items, result[0] is
                // selection[2].
                for (int i = 0, j = selectedChangesets.Length - 1; i < selectedChangesets.Length; i++, j--)
                {
                    string id = selectedChangesets[j].ChangesetId.ToString(CultureInfo.InvariantCulture);
                    // Unlike GetChangesetRevision, this overload takes a sixth argument, passed as
                    // null.
                    selectedRevisions[i] = new VCRevision(id, id, selectedChangesets[j].Owner, selectedChangesets[j].CreationDate, selectedChangesets[j].Comment, (string)null);
                }

                return selectedRevisions;
            }

            return new VCRevision[0];
        }
    }
}
