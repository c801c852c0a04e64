using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// The board's toolbar. It offers the review link the user has copied to the clipboard, and the
    /// project and review filters by which the store loads the board's data.
    /// </summary>
    public class ToolbarViewModel : ViewModelBase
    {
        private string clipboardUrl;
        private ICommand navigateToClipboardUrlCommand;

        public ToolbarViewModel()
        {
            ClipboardWatcher.AddChangedHandler(OnClipboardChanged);
            ReviewAssistantOptions.Instance.FilterOptions.Changed.AddHandler(this, OnFilterOptionsChanged);
            Storage.Instance.Updated.AddHandler(this, OnStorageUpdated);
        }

        public event EventHandler ClipboardUrlChanged;

        /// <summary>
        /// The review link in the clipboard; empty when there is none or it was used.
        /// </summary>
        public string ClipboardUrl
        {
            get { return clipboardUrl; }
            set
            {
                if (clipboardUrl != value)
                {
                    clipboardUrl = value;
                    OnPropertyChanged("ClipboardUrl");
                    if (ClipboardUrlChanged != null)
                        ClipboardUrlChanged(this, EventArgs.Empty);
                }
            }
        }

        public ICommand NavigateToClipboardUrlCommand
        {
            get
            {
                return navigateToClipboardUrlCommand ?? (navigateToClipboardUrlCommand = new DelegateCommand(
                    () => !string.IsNullOrEmpty(ClipboardUrl),
                    () =>
                    {
                        var uri = new Uri(ClipboardUrl);
                        ClipboardUrl = string.Empty;
                        ReviewUriHandler.NavigateToUri(uri);
                    }));
            }
        }

        /// <summary>
        /// Every project (an empty id), then each loaded project, by the name the list shows.
        /// </summary>
        public IList<KeyValuePair<string, Guid>> ProjectFilters
        {
            get
            {
                var filters = new List<KeyValuePair<string, Guid>>();
                filters.Add(new KeyValuePair<string, Guid>(Strings.AllProjects, Guid.Empty));
                foreach (Project project in Storage.Instance.Projects.Items.Where(p => !p.IsDeleted))
                    filters.Add(new KeyValuePair<string, Guid>(project.Name, project.Id));
                return filters;
            }
        }

        /// <summary>
        /// The project of the options' project filter; an empty id for every project. The store
        /// loads again when it changes.
        /// </summary>
        public Guid ProjectId
        {
            get
            {
                ProjectFilter filter = ReviewAssistantOptions.Instance.FilterOptions.ProjectFilter;
                return filter.FilterType == ProjectFilterType.Specified ? filter.ProjectId : Guid.Empty;
            }
            set
            {
                if (ProjectId != value)
                    ReviewAssistantOptions.Instance.FilterOptions.ProjectFilter = value == Guid.Empty ? new ProjectFilter(true) : new ProjectFilter(value);
            }
        }

        /// <summary>
        /// The review filters that have a description to show.
        /// </summary>
        public IList<DataFilterType> FilterTypes
        {
            get
            {
                return Enum.GetValues(typeof(DataFilterType)).Cast<DataFilterType>()
                    .Where(filterType => !string.IsNullOrEmpty(filterType.GetEnumDescription())).ToList();
            }
        }

        /// <summary>
        /// The review filter of the options; the store loads again when it changes.
        /// </summary>
        public DataFilterType FilterType
        {
            get { return ReviewAssistantOptions.Instance.FilterOptions.FilterType; }
            set
            {
                if (FilterType != value)
                    ReviewAssistantOptions.Instance.FilterOptions.FilterType = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            ClipboardWatcher.RemoveChangedHandler(OnClipboardChanged);
            ReviewAssistantOptions.Instance.FilterOptions.Changed.RemoveHandler(this, OnFilterOptionsChanged);
            Storage.Instance.Updated.RemoveHandler(this, OnStorageUpdated);
            base.Dispose(disposing);
        }

        private void OnFilterOptionsChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("ProjectId");
            OnPropertyChanged("FilterType");
        }

        private void OnStorageUpdated(object sender, StorageChangeEventArgs e)
        {
            OnPropertyChanged("ProjectFilters");
            OnPropertyChanged("ProjectId");
        }

        private void OnClipboardChanged(object sender, EventArgs e)
        {
            string text = ClipboardWatcher.GetText().Trim();
            ReviewUriParser.Register();
            Uri uri;
            ClipboardUrl = Uri.TryCreate(text, UriKind.Absolute, out uri) && uri.Scheme == ReviewUriParser.UriScheme ? text : string.Empty;
        }
    }
}
