/*
 * Lets the user pick version-control revisions, or shelvesets, and the file changes inside them,
 * then hands the chosen set to a callback supplied by the caller. The constructor takes a
 * Parameters object and an optional saved filter. It restores the window layout and fills the
 * filter combo boxes. When the window loads, it fetches branches, then revisions, then changed
 * files through a lazily created VC connection. Each change of grid selection is queued to the
 * dispatcher, where it rebuilds SelectedRevisions, the selected-id array, the summary label and
 * the file list, while two flags mute selection handling during programmatic updates. On OK or a
 * double-click, the revisions (reversed) and the checked changes go to the callback; if it accepts
 * them, a changed filter is stored and the dialog closes, disposing the connection and saving its
 * size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.VersionControl;
using Application = System.Windows.Application;

namespace Devart.ReviewAssistant.View
{
    /// <summary>
    /// Interaction logic for ChooseRevisionsDialog.xaml
    /// </summary>
    public partial class ChooseRevisionsDialog : Window
    {
        #region Private members

        private readonly GridLengthConverter _gridLengthConverter = new GridLengthConverter();
        /// <summary>
        /// Read by the constructor for the repository type, by the shelveset and branch logic, and
        /// as the key under which filters and revision statuses are stored.
        /// </summary>
        private readonly Repository _repository;
        /// <summary>
        /// Passed as the range bound of every revision query; when it is non-empty, the "no
        /// matching revisions" text adds the within-range wording.
        /// </summary>
        private readonly string _ancestorRevisionId;
        /// <summary>
        /// Decides whether the shelveset checkbox may be toggled, and keeps it visible even when
        /// shelvesets are currently off.
        /// </summary>
        private readonly bool _canChangeUseShelvesets;
        /// <summary>
        /// Paths of files to pre-check when the files are first loaded with select-all. Matching is
        /// against upper-cased relative paths, so only entries held in upper case can match.
        /// </summary>
        private readonly IList<string> _addedFilesPaths;
        /// <summary>
        /// Receives the chosen change set. A false return keeps the dialog open, because
        /// OnApplyButtonClick returns before saving the filter or closing.
        /// </summary>
        private readonly Func<VCRevisionChangeSet, bool> _onApply;

        /// <summary>
        /// One grid row. IsSelected mirrors grid selection and is what RefreshFilesList reads, so
        /// it must be kept in sync with revisionsGrid.SelectedItems.
        /// </summary>
        internal class RevisionItem : INotifyPropertyChanged
        {
            private bool _isSelected;
            private VCRevision _revision;
            private RevisionInfo _revisionInformation;

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Raises PropertyChanged only when the value really changes, so re-assigning the same
            /// value does not notify bindings.
            /// </summary>
            public bool IsSelected
            {
                get { return _isSelected; }
                set
                {
                    if (value != _isSelected)
                    {
                        _isSelected = value;
                        OnPropertyChanged("IsSelected");
                    }
                }
            }

            /// <summary>
            /// Review status loaded from storage for this revision; left null when storage has no
            /// entry for its id.
            /// </summary>
            public RevisionInfo RevisionInformation
            {
                get { return _revisionInformation; }
                set
                {
                    if (value != _revisionInformation)
                    {
                        _revisionInformation = value;
                        OnPropertyChanged("RevisionInformation");
                    }
                }
            }

            public VCRevision Revision
            {
                get { return _revision; }
                set
                {
                    if (value != _revision)
                    {
                        _revision = value;
                        OnPropertyChanged("Revision");
                    }
                }
            }

            /// <summary>
            /// The handler is copied to a local first so that a handler removed on another thread
            /// between the null check and the call cannot cause a null invocation.
            /// </summary>
            private void OnPropertyChanged(string propName)
            {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// One changed file in the files list. It has no property notifications, so code that
        /// changes IsChecked in bulk must refresh the list view itself.
        /// </summary>
        private sealed class FileChangeItem
        {
            private bool _isChecked;
            private EventHandler _isCheckedChanged;

            #region Events

            /// <summary>
            /// Lock-free subscribe: it combines the delegate with the value last read and publishes
            /// the result only if the field still holds that value, otherwise it retries with the
            /// newer value.
            /// </summary>
            public void AddCheckedHandler(EventHandler value)
            {
                EventHandler handler = _isCheckedChanged;
                EventHandler wasHandler;
                do
                {
                    wasHandler = handler;
                    EventHandler changedHandler = (EventHandler)Delegate.Combine(wasHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _isCheckedChanged, changedHandler, wasHandler);
                } while (handler != wasHandler);
            }

            /// <summary>
            /// Mirror of AddCheckedHandler, using Delegate.Remove with the same compare-and-retry
            /// loop, so concurrent removals are not lost.
            /// </summary>
            public void RemoveCheckedHandler(EventHandler value)
            {
                EventHandler handler = _isCheckedChanged;
                EventHandler wasHandler;
                do
                {
                    wasHandler = handler;
                    EventHandler changedHandler = (EventHandler)Delegate.Remove(wasHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _isCheckedChanged, changedHandler, wasHandler);
                } while (handler != wasHandler);
            }

            #endregion

            #region Public properties

            /// <summary>
            /// The setter notifies on every assignment, even when the value is unchanged. Each
            /// notification runs UpdateUI, which recounts all items.
            /// </summary>
            public bool IsChecked
            {
                get { return _isChecked; }
                set
                {
                    _isChecked = value;
                    if (_isCheckedChanged != null)
                    {
                        _isCheckedChanged(this, EventArgs.Empty);
                    }
                }
            }

            public VCRevisionChange RevisionChange { get; set; }

            /// <summary>
            /// Display text for the change kind: Removed maps to the delete string, Added to the
            /// add string, and every other operation to the edit string.
            /// </summary>
            public string ChangeType
            {
                get
                {
                    if (RevisionChange.ChangeType == FileItemOperation.Removed) return Strings.ChangeDelete;
                    if (RevisionChange.ChangeType == FileItemOperation.Added) return Strings.ChangeAdd;
                    return Strings.ChangeEdit;
                }
            }
            #endregion
        }

        /// <summary>
        /// Combo-box entry whose ToString returns the argument, so the combo box shows and edits
        /// the argument text; the description is kept separately.
        /// </summary>
        private sealed class FilterOption
        {
            private readonly string _argument;

            #region Public properties

            public string Description { get; private set; }

            #endregion

            #region Constructor

            public FilterOption(string name)
                : this(name, name)
            {
            }

            public FilterOption(string argument, string description)
            {
                _argument = argument;
                Description = description;
            }

            #endregion

            #region Public methods

            public string GetValue()
            {
                return _argument;
            }

            public override string ToString()
            {
                return _argument;
            }

            #endregion
        }

        /// <summary>
        /// Choices for the revision-limit combo box. The first entry is empty, which Refresh reads
        /// as 0, meaning no limit.
        /// </summary>
        private static readonly FilterOption[] _revisionLimitOptions = { new FilterOption(string.Empty), new FilterOption(ResourceStrings.ie(22555468)), new FilterOption(ResourceStrings.ie(22555477)), new FilterOption(ResourceStrings.ie(22555487)), new FilterOption(ResourceStrings.ie(22555489)) };

        /// <summary>
        /// True while Refresh re-applies saved selections to the grid, so
        /// Revisions_SelectionChanged ignores the selection events this causes.
        /// </summary>
        private bool _isCompleteInitializing;
        /// <summary>
        /// List rebuilt by RefreshFilesList from the IsSelected flags, in grid order. It is
        /// reversed before being passed to the callback.
        /// </summary>
        private IList<VCRevision> _selectedRevisions;
        private VCConnection _vcConnection;
        /// <summary>
        /// Result of the most recent VC call (branches, revisions or changes). The Loaded handler
        /// checks it for CommonError to decide whether to close.
        /// </summary>
        private VCOperationResultType _operationResultType;
        /// <summary>
        /// Last accepted revision limit, where 0 means none. Refresh falls back to it when the
        /// typed text is not a non-negative integer.
        /// </summary>
        private int _revisionLimit;
        /// <summary>
        /// Set while revisions or changes are being fetched, so UpdateFiles returns at once instead
        /// of re-entering the files refresh.
        /// </summary>
        private bool _isRefreshingFromGrid;

        /// <summary>
        /// Every row produced by the last successful RefreshRevisions, including rows hidden by the
        /// collection view; used to rebuild SelectedRevisions.
        /// </summary>
        private List<RevisionItem> _allItems;
        private bool _hasFilters;

        /// <summary>
        /// Represents string array of selected revision ids
        /// </summary>
        private string[] _selectedRevisionIds;

        private CollectionViewSource _collectionViewSource = new CollectionViewSource();
        /// <summary>
        /// Filter the dialog opened with, or the last one stored. It is non-null only when a filter
        /// was passed in, and only then are filter changes persisted.
        /// </summary>
        private RevisionFilter _lastFilter;

        #endregion

        #region Nested types

        /// <summary>
        /// Input bundle for the constructor. Repository must be set, because the constructor reads
        /// its type at once; null AddedFilesPaths and SelectedRevisionIds are replaced with empty
        /// collections.
        /// </summary>
        public class Parameters
        {
            public Repository Repository;
            public VCConnection VCConnection;
            public IList<string> AddedFilesPaths;
            public string AncestorRevisionId;
            public string[] SelectedRevisionIds;
            public string Title;
            public bool CanChangeUseShelvesets;
            public Func<VCRevisionChangeSet, bool> OnApply;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ChooseRevisionsDialog"/> class.
        /// </summary>
        public ChooseRevisionsDialog(Parameters parameters, RevisionFilter revisionFilter)
        {
            // Must run first: every later step, SetSelectedRevisionIds included, writes to
            // controls that the XAML creates.
            InitializeComponent();
            Loaded += ChooseRevisionsDialogLoaded;
            Title = parameters.Title;
            _repository = parameters.Repository;
            _vcConnection = parameters.VCConnection;
            _ancestorRevisionId = parameters.AncestorRevisionId;
            _canChangeUseShelvesets = parameters.CanChangeUseShelvesets;
            _addedFilesPaths = parameters.AddedFilesPaths ?? new List<string>();
            _onApply = parameters.OnApply;

            // Called here so that the summary label shows the incoming ids before any revisions
            // are loaded.
            SetSelectedRevisionIds(parameters.SelectedRevisionIds ?? new string[0]);
            // The branch column is shown only for Git, while the branch filter panel follows
            // VCConnectionHelper.HasBranches for the repository type.
            branchColumn.Visibility = _repository.Info.Type == RepositoryType.Git
                                          ? Visibility.Visible
                                          : Visibility.Collapsed;
            branchPanel.Visibility = VCConnectionHelper.HasBranches(_repository.Info.Type) ? Visibility.Visible : Visibility.Collapsed;
            _collectionViewSource = new CollectionViewSource();
            foreach (FilterOption limitOption in _revisionLimitOptions)
            {
                limitComboBox.Items.Add(limitOption);
            }
            // With null revisions, FillAuthors only rebuilds the author list from the stored
            // options, because nothing new is gathered yet.
            FillAuthors(null);
            if (revisionFilter != null)
            {
                authorComboBox.SelectedValue = revisionFilter.Author;
                branchComboBox.SelectedValue = revisionFilter.Branch;
                // The saved limit is written back into the combo box text, so the first Refresh in
                // the Loaded handler parses it again and keeps it.
                SetRevisionLimit(revisionFilter.RevisionLimit);
                _lastFilter = revisionFilter;
            }
            // Restores the saved window size, or the maximized state, and the row proportions
            // before the window is shown.
            LoadGridPanel();
            Closed += ChooseRevisionsDialog_Closed;
            // XAML bindings then resolve against the dialog's own properties.
            DataContext = this;
            // Sets the shelveset checkbox from the connection's current flag; the connection comes
            // from Parameters.VCConnection at this point.
            UpdateShelvesets();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Represents list of selected revision changes
        /// </summary>
        public IList<VCRevisionChange> SelectedRevisionChanges
        {
            // Walks filesList.Items in display order and returns a fresh list of the checked
            // changes; it is empty when nothing is checked or no files are loaded.
            get
            {
                var changes = new List<VCRevisionChange>();
                foreach (FileChangeItem fi in filesList.Items)
                {
                    if (fi.IsChecked)
                    {
                        changes.Add(fi.RevisionChange);
                    }
                }
                return changes;
            }
        }

        /// <summary>
        /// Represents copy of input property of SelectedRevisions
        /// </summary>
        public string[] SelectedRevisionIds
        {
            get { return _selectedRevisionIds; }
        }

        /// <summary>
        /// Stores the ids and rebuilds the summary label. The wording depends on whether
        /// RevisionSet treats the ids as a shelveset and on the count; more than one id appends the
        /// plural suffix, for example 3 ids give the selected-revision text plus that suffix.
        /// </summary>
        private void SetSelectedRevisionIds(string[] selectedRevisionIds)
        {
            _selectedRevisionIds = selectedRevisionIds;
            var set = new RevisionSet(_selectedRevisionIds);
            var revisionType = String.Empty;
            if (set.IsShelveset())
            {
                revisionType = Strings.Shelveset;
            }
            else
            {
                revisionType = Strings.SelectedRevision;
            }
            if (_selectedRevisionIds.Length > 1)
            {
                revisionType += Strings.RevisionFormatPlural;
            }
            // The template that lists the ids is used only when the set reports them as specified;
            // otherwise the generic template carries just the type word.
            if (set.IsSpecified)
            {
                summaryLabel.Content = String.Format(Strings.SelectedRevisionsTemplateSpecified, revisionType, set.ToDisplayString());
            }
            else
            {
                summaryLabel.Content = String.Format(Strings.SelectedRevisionsTemplate, revisionType);
            }
        }

        /// <summary>
        /// Represents list of selected revisions
        /// </summary>
        public IList<VCRevision> SelectedRevisions
        {
            get { return _selectedRevisions; }
        }

        private void SetSelectedRevisions(IList<VCRevision> selectedRevisions)
        {
            _selectedRevisions = selectedRevisions;
        }

        /// <summary>
        /// Reads and writes the flag on the supplied connection field. A change reloads the
        /// revision grid, reloads the files for any rows still selected or clears the list, and
        /// then re-syncs the checkbox.
        /// </summary>
        public bool UseShelvesets
        {
            get { return _vcConnection.UseShelvesets; }
            set
            {
                if (value != UseShelvesets)
                {
                    _vcConnection.UseShelvesets = value;
                    Refresh();
                    // After Refresh re-selects rows whose ids are in _selectedRevisionIds, the
                    // files are reloaded for them while keeping the current check marks.
                    if (revisionsGrid.SelectedItems.Count > 0)
                    {
                        RefreshFiles(false);
                    }
                    else
                    {
                        filesList.ItemsSource = null;
                        UpdateUI();
                    }
                    UpdateShelvesets();
                }
            }
        }

        #endregion

        #region Properties

        private string Author
        {
            get { return authorComboBox.Text; }
        }

        private string Branch
        {
            get { return branchComboBox.Text; }
        }

        private int RevisionLimit
        {
            get { return _revisionLimit; }
        }

        /// <summary>
        /// Writes the combo box text only when the value changes; a value of 0 shows as empty text
        /// rather than "0".
        /// </summary>
        private void SetRevisionLimit(int revisionLimit)
        {
            if (_revisionLimit != revisionLimit)
            {
                _revisionLimit = revisionLimit;
                limitComboBox.Text = _revisionLimit > 0 ? _revisionLimit.ToString() : string.Empty;
            }
        }

        /// <summary>
        /// Lazily creates a connection from the repository when none is held, for example after
        /// OnClosed has disposed and cleared the field.
        /// </summary>
        private VCConnection VCConnection
        {
            get
            {
                if (_vcConnection == null)
                {
                    _vcConnection = VCConnectionFactory.CreateConnection(_repository);
                }
                return _vcConnection;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Reads the filter state straight from the controls. A limit that is not an integer,
        /// including empty text, becomes 0.
        /// </summary>
        public RevisionFilter GetCurrentFilter()
        {
            int limit;
            if (!int.TryParse(limitComboBox.Text, out limit))
            {
                limit = 0;
            }
            return new RevisionFilter
            {
                Author = authorComboBox.Text,
                Branch = branchComboBox.Text,
                RevisionLimit = limit,
            };
        }

        #endregion

        #region Overriden methods

        protected override void OnClosed(EventArgs e)
        {
            // The connection is disposed and cleared here; ChooseRevisionsDialog_Closed saves
            // layout and does not depend on it.
            if (_vcConnection != null)
            {
                _vcConnection.Dispose();
                _vcConnection = null;
            }
            base.OnClosed(e);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Shows the checkbox when the repository type supports shelvesets and either shelvesets
        /// are on or the user may change them. It is enabled only when the user may change them.
        /// For example, with support present, no permission to change and shelvesets off, the
        /// checkbox is hidden.
        /// </summary>
        private void UpdateShelvesets()
        {
            var shelvesetsAvailable = _repository != null && VCConnectionHelper.HasShelvesets(_repository.Info.Type);
            shelvesetCheckBox.Visibility = shelvesetsAvailable && (UseShelvesets || _canChangeUseShelvesets) ? Visibility.Visible : Visibility.Collapsed;
            shelvesetCheckBox.IsEnabled = shelvesetsAvailable && _canChangeUseShelvesets;
            shelvesetCheckBox.IsChecked = shelvesetsAvailable && UseShelvesets;
        }

        /// <summary>
        /// Shared by the OK button and a row double-click. The disabled-OK check stops a
        /// double-click from applying when no file is checked.
        /// </summary>
        private void OnApplyButtonClick()
        {
            if (!okButton.IsEnabled) return;
            // SelectedRevisions is copied before being reversed, so the dialog's own list keeps
            // grid order; rows A, B, C reach the callback as C, B, A.
            var revisions = new List<VCRevision>(SelectedRevisions);
            revisions.Reverse();
            // The callback runs under the wait cursor; when it returns false, nothing is saved and
            // the dialog stays open.
            if (!DialogHelper.PerformWithWaitCursor(() => _onApply(new VCRevisionChangeSet(revisions, SelectedRevisionChanges)))) return;

            int limit;
            if (!int.TryParse(limitComboBox.Text, out limit))
            {
                // Unlike GetCurrentFilter, text that cannot be parsed is stored here as -1.
                limit = -1;
            }

            var filter = new RevisionFilter(authorComboBox.Text, branchComboBox.Text, limit);
            // Options are written only when the dialog opened with a filter and the current one
            // differs from it, keyed by repository id.
            if (_lastFilter != null && !filter.IsEquals(_lastFilter))
            {
                ReviewAssistantOptions.Instance.ChooseRevisionDialogOptions.SetRevisionFilter(_repository.Id, filter);
                _lastFilter = filter;
            }
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Loads the changed files of the selected ids into the list. With selectAll false, files
        /// the user had unchecked stay unchecked by matching upper-cased paths; with selectAll
        /// true, only paths in _addedFilesPaths are checked. It returns false only when the VC call
        /// reports a failure.
        /// </summary>
        private bool RefreshFiles(bool selectAll)
        {
            Action refreshFilesAction = null;
            var select = selectAll;
            
            var files = new List<FileChangeItem>();
            var revisionSet = new RevisionSet(_selectedRevisionIds);
            // Set refresh files check mark to true
            selectAllCheckBox.IsChecked = true;
            bool succeeded = true;

            HashSet<string> fileNames = new HashSet<string>();
            // Unchecked names from the current list are recorded before the list is replaced, so a
            // reload after a selection change keeps those files unchecked.
            if(filesList.ItemsSource != null && !select)
            {
                foreach (FileChangeItem fileItem in filesList.ItemsSource)
                {
                    if (!fileItem.IsChecked)
                    {
                        fileNames.Add(fileItem.RevisionChange.RelativeFilePath.ToUpperInvariant());
                    }
                }                    
            }

            // With no ids specified, files stays empty; the list is cleared and OK is disabled by
            // UpdateUI.
            if (revisionSet.IsSpecified)
            {                    
                // Stops UpdateFiles from starting another files refresh while changes are being
                // fetched.
                _isRefreshingFromGrid = true;
                try
                {
                if (refreshFilesAction == null)
                    refreshFilesAction = () =>
                    {
                        VCOperationResult<VCRevisionChange[]> result = VCConnection.GetChanges(revisionSet.RevisionIds);
                        _operationResultType = result.ResultType;
                        succeeded = result.ResultType == VCOperationResultType.Success;
                        if (succeeded)
                        {
                            foreach (VCRevisionChange ch in result.Value)
                            {
                                var fi = new FileChangeItem();
                                string chFileName = ch.RelativeFilePath.ToUpperInvariant();
                                // For example, with selectAll false and the old list having "A.CS"
                                // unchecked, a change to a.cs comes back unchecked and every other
                                // change comes back checked.
                                fi.IsChecked = @select && _addedFilesPaths.Contains(chFileName)
                                             || !@select && !fileNames.Contains(chFileName);
                                if (!fi.IsChecked)
                                {
                                    selectAllCheckBox.IsChecked = false;
                                }
                                fi.RevisionChange = ch;
                                // Each item recounts the list when its check mark changes, which
                                // keeps the OK button and the select-all box in step with single
                                // clicks.
                                fi.AddCheckedHandler((obj, b) => UpdateUI());
                                files.Add(fi);
                            }                                
                        }
                    };
                    DialogHelper.PerformWithWaitCursor(refreshFilesAction);
                }
                catch (Exception ex)
                {
                    // Exceptions from the fetch are reported and swallowed; succeeded keeps
                    // whatever value it had reached, and the list is still replaced below.
                    GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex);
                }
                finally
                {
                    _isRefreshingFromGrid = false;
                }
            }                
            // Assigned even after a failure, so a failed fetch leaves an empty list rather than
            // files from the previous selection.
            filesList.ItemsSource = files;
            UpdateUI();
            return succeeded;
        }

        /// <summary>
        /// Derives button and checkbox state from the items. With 3 files and 2 checked, OK is
        /// enabled and select-all is cleared; with 0 files, OK is disabled and select-all is
        /// cleared.
        /// </summary>
        private void UpdateUI()
        {
            int itemsCount = 0;
            var checkedItemsCount = 0;
            if (filesList.ItemsSource != null)
            {
                foreach (FileChangeItem item in filesList.ItemsSource)
                {
                    ++itemsCount;
                    if (item.IsChecked)
                    {
                        ++checkedItemsCount;
                    }
                }
            }
            okButton.IsEnabled = checkedItemsCount > 0;
            // "Select All" checkBox is checked only if any file is checked and all files in list are checked.
            selectAllCheckBox.IsChecked = checkedItemsCount > 0 && checkedItemsCount == itemsCount;
        }

        /// <summary>
        /// "Refresh" button click event handler
        /// </summary>
        /// <returns></returns>
        private bool Refresh()
        {
            // Whatever the delegate returns, including false after an exception in
            // RefreshRevisions, becomes the result of Refresh.
            return DialogHelper.PerformWithWaitCursor(
                () =>
                    {
                        int revLimit;
                        // Empty text means no limit. Text like "abc" or "-5" keeps the previous
                        // limit, and "50" becomes 50; SetRevisionLimit then writes the accepted
                        // value back.
                        if (string.IsNullOrEmpty(limitComboBox.Text))
                        {
                            revLimit = 0;
                        }
                        else
                        {
                            if (!int.TryParse(limitComboBox.Text, out revLimit) || revLimit < 0)
                            {
                                revLimit = RevisionLimit;
                            }
                        }
                        SetRevisionLimit(revLimit);
                        // Raised before the grid is rebuilt and its selection restored, so the
                        // selection events this causes do not queue UpdateFiles.
                        _isCompleteInitializing = true;
                        bool result = false;
                        try
                        {
                            result = RefreshRevisions(revLimit);
                        }
                        catch (Exception ex)
                        {
                            GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex);
                        }
                        // Selection is rebuilt in one batch from the IsSelected flags that
                        // RefreshRevisions set from _selectedRevisionIds. This runs even when the
                        // fetch failed and the old rows are still in the grid.
                        revisionsGrid.BeginSelectionUpdate();
                        try
                        {
                            revisionsGrid.SelectedItems.Clear();
                            foreach (RevisionItem ri in revisionsGrid.Items)
                            {
                                if (ri.IsSelected) revisionsGrid.SelectedItems.Add(ri);
                            }
                        }
                        finally
                        {
                            revisionsGrid.EndSelectionUpdate();
                            _isCompleteInitializing = false;
                        }
                        return result;
                    });
        }

        /// <summary>
        /// Repository types without branches succeed at once and leave the combo box alone.
        /// Otherwise the list is rebuilt even on failure, leaving only the empty entry.
        /// </summary>
        private bool RefreshBranches()
        {
            if (!VCConnectionHelper.HasBranches(VCConnection.RepositoryInfo.Type))
            {
                return true;
            }

            var branches = new List<string>();
            VCOperationResult<string[]> branchesResult = VCConnection.GetAllBranches();
            _operationResultType = branchesResult.ResultType;
            bool returnResult = branchesResult.ResultType == VCOperationResultType.Success;
            if (returnResult)
            {
                branches.AddRange(branchesResult.Value);
                branches.Sort();
            }
            branchComboBox.BeginInit();
            branchComboBox.Items.Clear();
            // The leading empty entry lets the user clear the branch filter; Branch reads the
            // combo box text, so empty text means all branches.
            branchComboBox.Items.Add(string.Empty);
            foreach (string branch in branches)
            {
                if (!string.IsNullOrEmpty(branch))
                    branchComboBox.Items.Add(branch);
            }
            branchComboBox.EndInit();
            return returnResult;
        }

        /// <summary>
        /// Filling of grid panel
        /// </summary>
        /// <param name="revisionLimit"></param>
        /// <returns></returns>
        private bool RefreshRevisions(int revisionLimit)
        {
            // Queries revisions using the ancestor id, the limit and the branch and author texts,
            // then builds grid rows marked selected when their id is in _selectedRevisionIds. On a
            // failed result it returns false and leaves the grid, _allItems and the author list as
            // they were.
            var newItems = new List<RevisionItem>();
            var selectedIds = new HashSet<string>();
            foreach (string id in _selectedRevisionIds)
            {
                selectedIds.Add(id);
            }
            // Keeps UpdateFiles inert during the query; it is reset in finally, so an exception
            // from GetRevisions still clears it before propagating to Refresh.
            _isRefreshingFromGrid = true;
            VCOperationResult<VCRevision[]> revisionsResult;
            VCRevisionsFilter filter;
            try
            {
                filter = new VCRevisionsFilter(_ancestorRevisionId, revisionLimit, Branch, Author, string.Empty);
                revisionsResult = VCConnection.GetRevisions(filter);
                _operationResultType = revisionsResult.ResultType;
                _hasFilters = (!string.IsNullOrEmpty(Branch) || !string.IsNullOrEmpty(Author));
            }
            finally
            {
                _isRefreshingFromGrid = false;
            }
            if (revisionsResult.ResultType != VCOperationResultType.Success) return false;
            VCRevision[] revisions = revisionsResult.Value;

            // Statuses come from local storage keyed by repository id; a null dictionary leaves
            // every row's RevisionInformation at its default null.
            Dictionary<string, RevisionInfo> status = Storage.Instance.GetRevisionsStatus(_repository.Id, revisions);
            foreach (VCRevision revision in revisions)
            {
                var ri = new RevisionItem();
                ri.Revision = revision;
                ri.IsSelected = selectedIds.Contains(revision.Id);
                if (status != null)
                {
                    RevisionInfo info;
                    if (status.TryGetValue(revision.Id, out info))
                    {
                        ri.RevisionInformation = info;
                    }
                    else
                    {
                        ri.RevisionInformation = null;
                    }
                }
                newItems.Add(ri);
            }
            // Authors from the fetched revisions are merged into the stored author options before
            // the combo box is rebuilt.
            FillAuthors(revisions);
            // The view of the source is bound, not the raw list; _allItems keeps the full list for
            // selection bookkeeping.
            _collectionViewSource.Source = newItems;
            revisionsGrid.ItemsSource = _collectionViewSource.View;
            _allItems = newItems;
            if (newItems.Count > 0)
            {
                emptyMessage.Visibility = Visibility.Collapsed;
            }
            else
            {
                emptyMessage.Visibility = Visibility.Visible;
                emptyMessage.Text = String.Format(Strings.NoMatchingRevisions, !String.IsNullOrEmpty(_ancestorRevisionId) ? Strings.WithinRange : String.Empty);
            }
            return true;
        }

        /// <summary>
        /// Created on first use and then shared by all instances.
        /// </summary>
        private static Func<VCRevision, string> authorSelector;

        /// <summary>
        /// Runs FillComboBox for the author box inside BeginUpdate and EndUpdate on the shared
        /// filter options. Nothing is done when no repository is set.
        /// </summary>
        private void FillAuthors(VCRevision[] revisions)
        {
            if (_repository != null)
            {
            RevisionFilterOptions filterOptions = ReviewAssistantOptions.Instance.RevisionFilterOptions;
                filterOptions.BeginUpdate();
                try
                {
                FillComboBox(revisions, filterOptions.GetAuthors(_repository.Info.Type), authorComboBox, authorSelector ?? (authorSelector = x => x.Author));
            }
                finally
                {
                    filterOptions.EndUpdate();
            }
        }
        }

        /// <summary>
        /// Merges values picked from the revisions into the persisted options, trims the options,
        /// then rebuilds the combo box with a leading empty entry and the non-empty values sorted.
        /// The user's typed text is captured first and put back at the end, because clearing Items
        /// would otherwise lose it.
        /// </summary>
        private void FillComboBox(VCRevision[] sourceArray, ItemCollection<string> options, ComboBox control, Func<VCRevision, string> selector)
        {
            string currentText = control.Text;
            if (sourceArray != null)
            {
                options.BeginUpdate();
                try
                {
                    var existingAuthors = new HashSet<string>(options);
                    var uniqueAuthors = new HashSet<string>(options);
                    foreach (VCRevision r in sourceArray)
                    {
                        string value = selector(r);
                        if (!string.IsNullOrEmpty(value) && !uniqueAuthors.Contains(r.Author))
                        {
                            uniqueAuthors.Add(value);
                        }
                    }
                    foreach (string author in uniqueAuthors)
                    {
                        if (!existingAuthors.Contains(author))
                        {
                            options.Add(author);
                        }
                    }
                    // The cap n is the larger of 20 and the number of distinct values gathered.
                    // Entries are removed from the front while the count exceeds n, stepping over
                    // the one equal to the current text so it is not dropped.
                    const int maxOptions = 20;
                    int n = Math.Max(maxOptions, uniqueAuthors.Count);
                    int i = 0;
                    while (options.Count > n && i < options.Count)
                    {
                        if (options[i] == currentText)
                        {
                            i++;
                            continue;
                        }
                        options.RemoveAt(i);
                    }
                }
                finally
                {
                    options.EndUpdate();
                }
            }
            var values = new List<string>(options);
            values.Sort();
            control.BeginInit();
            control.Items.Clear();
            control.Items.Add(string.Empty);
            foreach (var v in values)
            {
                if (!string.IsNullOrEmpty(v))
                {
                    control.Items.Add(v);
                }
            }
            control.EndInit();
            control.Text = currentText;
        }

        /// <summary>
        /// Refreshing changes in selected files
        /// </summary>
        /// <param name="addFiles"></param>
        private void RefreshFilesList(bool addFiles)
        {
            if (SelectedRevisions == null)
            {
                SetSelectedRevisions(new List<VCRevision>());
            }
            else
            {
                SelectedRevisions.Clear();
            }
            if (_allItems != null)
            {
                foreach (RevisionItem ri in _allItems)
                {
                    if (ri.IsSelected)
                    {
                        SelectedRevisions.Add(ri.Revision);
                    }
                }
            }
            if (addFiles)
            {
                // Ids are filled back to front, so revisions A, B, C in grid order become ids C,
                // B, A, and SetSelectedRevisionIds refreshes the summary label.
                var ids = new string[SelectedRevisions.Count];
                int i = ids.Length - 1;
                foreach (VCRevision r in SelectedRevisions)
                {
                    ids[i] = r.Id;
                    i--;
                }
                SetSelectedRevisionIds(ids);
            }
        }

        /// <summary>
        /// Selected rows in revision grid <see cref="revisionsGrid"/> is changed
        /// </summary>
        /// <returns></returns>
        private void FilesShow()
        {
            // Begins from all rows and strikes out the selected ones, so the rows that remain are
            // exactly those to deselect.
            var deselectedItems = new HashSet<RevisionItem>(_allItems);
            foreach (RevisionItem ri in revisionsGrid.SelectedItems)
            {
                deselectedItems.Remove(ri);
            }
            foreach (RevisionItem ri in deselectedItems)
            {
                if (ri.IsSelected)
                    ri.IsSelected = false;
            }
            if (revisionsGrid.SelectedItems.Count > 0)
            {
                foreach (RevisionItem ri in revisionsGrid.SelectedItems)
                {
                    if (EscapeHelper.IsEscapePressed())
                    {
                        foreach (RevisionItem r in revisionsGrid.SelectedItems) r.IsSelected = false;
                        break;
                    }
                    if (!ri.IsSelected)
                        ri.IsSelected = true;
                }
            }
            RefreshFilesList(true);
            RefreshFiles(false);
            // Shown after the reload, so it also appears when a failed fetch has left the list
            // empty.
            noFilesMessage.Visibility = filesList.Items.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Update files window in accordance with selected revisions
        /// </summary>
        private void UpdateFiles()
        {
            if (_isRefreshingFromGrid)
            {
                return;
            }
            if (this.IsVisible)
            {
                try
                {
                    DialogHelper.PerformWithWaitCursor(FilesShow);
                }
                catch (Exception exc)
                {
                    GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(exc);
                }
            }
        }

        #endregion

        #region UI event Handlers

        /// <summary>
        /// Check all files names in files list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileItemsSelectAllHandler(object sender, RoutedEventArgs e)
        {
            if (filesList != null)
            {
                // Reads the state the click has just set; .Value assumes the checkbox is not in
                // its indeterminate state.
                bool selected = selectAllCheckBox.IsChecked.Value;
                foreach (FileChangeItem fi in filesList.Items)
                {
                    // Each assignment fires the item's handler, so UpdateUI runs once per file.
                    fi.IsChecked = selected;
                }
                // The items are re-rendered because FileChangeItem raises no property notifications
                // for the bound checkboxes.
                filesList.Items.Refresh();
            }
        }

        /// <summary>
        /// Click on Ok button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            OnApplyButtonClick();
        }

        /// <summary>
        /// Shelveset flag of Repository
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Shelveset_Click(object sender, RoutedEventArgs e)
        {
            // The setter does the reload work; shelvesetCheckBox.IsChecked is taken as non-null.
            UseShelvesets = shelvesetCheckBox.IsChecked.Value;
        }

        /// <summary>
        /// Setup load values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChooseRevisionsDialogLoaded(object sender, RoutedEventArgs e)
        {
            // Fails loudly when no repository was supplied, since nothing below can work without
            // one.
            if (_repository == null)
            {
                throw new InvalidOperationException(Strings.ChooseRevisionDialog_Loaded_NoRepository);
            }
            // Strict order: revisions are loaded only if branches succeeded, and files only if
            // revisions succeeded. Files are pre-checked from _addedFilesPaths only when that list
            // is non-empty.
            if (RefreshBranches())
            {
                if (Refresh())
                {
                    RefreshFiles(_addedFilesPaths.Count > 0);
                }
            }
            // A failed operation, whose error the connection has shown, closes the dialog, but
            // execution carries on through the rest of this handler.
            if (_operationResultType == VCOperationResultType.CommonError)
            {
                Close();
            }
            // Fills SelectedRevisions from the restored flags without touching the id array or the
            // label.
            RefreshFilesList(false);
            if (_selectedRevisionIds.Length > 0)
            {
                // Queued at Loaded priority so the grid has built its rows. It scrolls to the last
                // selected row, invokes the grid's non-public OnSelectingCell on that row's first
                // cell, then re-adds the other previously selected rows in one batch. Finally it
                // scrolls back to the first selected row.
                revisionsGrid.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (revisionsGrid.SelectedItems.Count == 0) return;
                    // SelectedItems is read before the selection is changed; the list built below
                    // keeps the rows to restore.
                    var firstSelected = revisionsGrid.SelectedItems[0] as RevisionItem;
                    var lastSelected = revisionsGrid.SelectedItems[revisionsGrid.SelectedItems.Count - 1] as RevisionItem;
                    revisionsGrid.ScrollIntoView(lastSelected);
                    // Forces row containers to be generated, because ContainerFromItem returns
                    // null for a row that has not been realised.
                    revisionsGrid.UpdateLayout();
                    
                    var lastRow = revisionsGrid.ItemContainerGenerator.ContainerFromItem(lastSelected);
                    if (lastRow != null)
                    {
                        try
                        {
                            // The cells presenter of the row is found by walking its visual tree;
                            // the first cell is the one passed to OnSelectingCell.
                            var presenter = PanelLocator.FindChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(lastRow);
                            var firstCell = presenter.ItemContainerGenerator.ContainerFromIndex(0) as DataGridCell;
                            if(firstCell != null)
                            {
                                var method = typeof(CustomDataGrid).GetMethod("OnSelectingCell",
                                                                              System.Reflection.BindingFlags.Instance
                                                                              | System.Reflection.BindingFlags.NonPublic);
                                // Fix in case of select one element if any other was selected before
                                var selectedItems = new List<RevisionItem>();
                                foreach (var item in revisionsGrid.SelectedItems)
                                {
                                    selectedItems.Add(item as RevisionItem);
                                }
                                revisionsGrid.BeginSelectionUpdate();
                                try
                                {
                                    method.Invoke(
                                        revisionsGrid,
                                        new object[] { firstCell, false, true, false });
                                    foreach (var item in selectedItems)
                                    {
                                        if (item != lastSelected)
                                        {
                                            revisionsGrid.SelectedItems.Add(item);
                                        }
                                    }
                                }
                                finally
                                {
                                    revisionsGrid.EndSelectionUpdate();
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            // Failure to position the grid is reported with its own message and
                            // does not stop the dialog.
                            GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(
                                exc, Strings.ScrollGridToSelectedWhenOpenWindowError);
                        }
                    }
                    revisionsGrid.ScrollIntoView(firstSelected);
                }), DispatcherPriority.Loaded);
            }
        }

        /// <summary>
        /// Selection of revisions in grid is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Revisions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Muted while Refresh re-applies selections. Otherwise UpdateFiles is queued at
            // Background priority rather than run inline, so it runs after the current selection
            // change has been processed.
            if (_isCompleteInitializing) return;
            revisionsGrid.Dispatcher.BeginInvoke(new Action(UpdateFiles), DispatcherPriority.Background);
        }

        /// <summary>
        /// "Refresh" button click event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefreshRevisions_Click(object sender, RoutedEventArgs e)
        {
            // Reloads only the revision grid; the file list changes only through the selection
            // events or calls that follow.
            Refresh();
        }

        /// <summary>
        /// Double-click on row in revision grid event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RowDoubleClick(object sender, RoutedEventArgs e)
        {
            // Same path as OK, including the check that at least one file is checked.
            OnApplyButtonClick();
        }

        /// <summary>
        /// Closing window event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChooseRevisionsDialog_Closed(object sender, EventArgs e)
        {
            // Layout is saved on every close, whether or not a selection was applied.
            SaveFormSetup();
        }
        
        /// <summary>
        /// Converts the rows' current pixel heights into star weights after each layout, so
        /// SaveFormSetup stores proportions. For example, rows of 300 and 150 pixels become 300*
        /// and 150*, a 2:1 split that holds at any window size.
        /// </summary>
        private void Grid_LayoutUpdated(object sender, EventArgs e)
        {
            revisionsRow.Height = new GridLength(revisionsRow.ActualHeight, GridUnitType.Star);
            filesRow.Height = new GridLength(filesRow.ActualHeight, GridUnitType.Star);
        }

        #endregion

        #region Private methods (save and load form attributes)

        /// <summary>
        /// Window size is stored only when not maximized, so the last normal size survives a
        /// session that ended maximized.
        /// </summary>
        private void SaveFormSetup()
        {
            ChooseRevisionDialogOptions options = ReviewAssistantOptions.Instance.ChooseRevisionDialogOptions;
            if (WindowState == WindowState.Maximized)
            {
                options.Maximize = true;
            }
            else
            {
                options.Maximize = false;
                options.WindowSize = new Size(Width, Height);
            }
            options.RevisionsRowHeight = revisionsRow.Height.Value;
            options.FilesRowHeight = filesRow.Height.Value;
        }

        /// <summary>
        /// Maximized state wins over the saved size. An empty size or one with a zero or negative
        /// side is ignored, as are row weights that are not positive, leaving the XAML defaults.
        /// </summary>
        private void LoadGridPanel()
        {
            Size windowSize = ReviewAssistantOptions.Instance.ChooseRevisionDialogOptions.WindowSize;
            if (ReviewAssistantOptions.Instance.ChooseRevisionDialogOptions.Maximize)
            {
                WindowState = WindowState.Maximized;
            }
            else if (!windowSize.IsEmpty && windowSize.Height > 0 && windowSize.Width > 0)
            {
                Width = windowSize.Width;
                Height = windowSize.Height;
            }
            if (ReviewAssistantOptions.Instance.ChooseRevisionDialogOptions.RevisionsRowHeight > 0)
            {
                revisionsRow.Height = new GridLength(ReviewAssistantOptions.Instance.ChooseRevisionDialogOptions.RevisionsRowHeight, GridUnitType.Star);
            }
            if (ReviewAssistantOptions.Instance.ChooseRevisionDialogOptions.FilesRowHeight > 0)
            {
                filesRow.Height = new GridLength(ReviewAssistantOptions.Instance.ChooseRevisionDialogOptions.FilesRowHeight, GridUnitType.Star);
            }
        }

        #endregion      
    }
}
