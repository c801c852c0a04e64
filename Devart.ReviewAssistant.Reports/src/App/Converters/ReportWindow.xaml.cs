/*
 * Shows a reports page where the user picks a report type, a project and a date range, fetches
 * report data from Storage and shows it in a grid or a page viewer, with print and filter actions.
 * The project list holds only projects where the user's role is Owner, sorted by name and headed
 * by an all-projects entry. It is rebuilt whenever Storage reports a project change. Get report
 * builds ReportParameters from the current selections, and for code coverage it first gathers
 * revisions from every repository involved. The resulting DataViewer and the stored parameters are
 * then used by the print and filter buttons, so those expect a report to have been fetched first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Reports;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.VersionControl;
using Devart.ReviewAssistant.View;
using Properties = Devart.ReviewAssistant.Reports.Properties;

namespace App.Converters
{
    /// <summary>
    /// Contains UI for Reports.
    /// </summary>
    internal sealed partial class ReportsPage : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Created lazily by the ReportTypes getter, which also hooks the handler that enables or
        /// disables reportTypePanel.
        /// </summary>
        private CollectionView _reportTypes;
        /// <summary>
        /// Null until the Projects getter or a Storage change first calls ReloadProjects; it stays
        /// null if no project with the Owner role has been found yet.
        /// </summary>
        private CollectionView _projects;
        /// <summary>
        /// Parameters of the last fetched report, with EndDate already moved back to the inclusive
        /// last day; the print title uses them.
        /// </summary>
        private ReportParameters _reportParameters;
        /// <summary>
        /// True when ReloadProjects found at least one project where the user is Owner; exposed as
        /// IsGettingReportAllowed.
        /// </summary>
        private bool _userCanGetOwnReportsOnly;
        private DataViewer _dataViewer;
        /// <summary>
        /// Backing delegate for the PropertyChanged event, updated with compare-and-swap in the
        /// event accessors below.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedDelegate;

        /// <summary>
        /// Initializes a new instance of the ReportsPage class.
        /// </summary>
        public ReportsPage()
        {
            // This is a static setting, so it applies to every DevExpress grid in the process, not
            // just the grid on this page.
            DataControlBase.AllowInfiniteGridSize = true;

            // Both Storage notifications lead to ReloadProjects, so the project list follows any
            // change made elsewhere in the application.
            Storage.Instance.Projects.DataChanged += Projects_DataChanged;
            Storage.Instance.Projects.Changed.AddHandler(this, (s, by) => ReloadProjects());

            this.InitializeComponent();

            // The view hides the indicator column and the group panel and fits columns to the
            // width; the grid stays hidden until a GridDataViewer is assigned.
            CustomTableView tableView = new CustomTableView();
            tableView.VerticalScrollbarVisibility = ScrollBarVisibility.Auto;
            tableView.ShowIndicator = false;
            tableView.ShowGroupPanel = false;
            tableView.AutoWidth = true;

            this.gridControl.View = tableView;
            this.gridControl.Visibility = Visibility.Hidden;
            this.formsHost.Visibility = Visibility.Hidden;
            // The XAML bindings to Projects, ReportTypes, InfoMessage and HasDataViewer resolve
            // against this instance.
            this.DataContext = this;

            // In the first three days of a month the range defaults to the whole previous month;
            // for example, on 2 March the start is 1 February and the end is 1 February plus (28 -
            // 1) days, i.e. 28 February in a non-leap year. These assignments happen before the
            // control is loaded, so the IsLoaded guards in the value-changing handlers skip them.
            if (DateTime.Today.Day <= 3)
            {
                this.startDateEdit.DateTime = ReportsPage.NewReportStartDate.AddMonths(-1);
                this.endDateEdit.DateTime = this.startDateEdit.DateTime.AddDays(DateTime.DaysInMonth(startDateEdit.DateTime.Year, startDateEdit.DateTime.Month) - 1);
            }
            // Caps both editors at the current moment; the cap is refreshed on focus so a page
            // left open past midnight still allows the new day.
            SetMaxDateValues();
            this.startDateEdit.GotFocus += startDateEdit_GotFocus;
            this.endDateEdit.GotFocus += (s, by) => SetMaxDateValues();
            this.startDateEdit.MaskUseAsDisplayFormat = true;
            this.endDateEdit.MaskUseAsDisplayFormat = true;
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Lock-free add: the new delegate is combined with a snapshot and stored only if the
            // field still holds that snapshot, otherwise the loop retries with the value another
            // thread wrote.
            add
            {
                PropertyChangedEventHandler handlerPrev;
                PropertyChangedEventHandler handler = this.PropertyChangedDelegate;
                do
                {
                    handlerPrev = handler;
                    PropertyChangedEventHandler handlerNew = (PropertyChangedEventHandler)Delegate.Combine(handlerPrev, value);
                    handler = Interlocked.CompareExchange(ref this.PropertyChangedDelegate, handlerNew, handlerPrev);
                }
                while (handler != handlerPrev);
            }
            // Same compare-and-swap loop as add, so a concurrent add and remove cannot lose each
            // other's change.
            remove
            {
                PropertyChangedEventHandler handlerPrev;
                PropertyChangedEventHandler handler = this.PropertyChangedDelegate;
                do
                {
                    handlerPrev = handler;
                    PropertyChangedEventHandler handlerNew = (PropertyChangedEventHandler)Delegate.Remove(handlerPrev, value);
                    handler = Interlocked.CompareExchange(ref this.PropertyChangedDelegate, handlerNew, handlerPrev);
                }
                while (handler != handlerPrev);
            }
        }

        /// <summary>
        /// Gets the starting date of the new report.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "We use this field from XAML as Binding source.")]
        public static DateTime NewReportStartDate
        {
            get
            {
                // Moves today back to the first of its month; for example, on the 17th AddDays(1 -
                // 17) goes back 16 days to the 1st.
                return DateTime.Today.AddDays(1 - DateTime.Today.Day);
            }
        }

        /// <summary>
        /// Gets or sets the viewer of report data.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "We use this field from XAML as Binding source.")]
        public DataViewer DataViewer
        {
            get
            {
                return this._dataViewer;
            }
            set
            {
                // The outgoing viewer is hidden before the new one is shown, so the grid and the
                // forms host are never visible together; assigning null just hides the current
                // one.
                if (this._dataViewer != null)
                {
                    this._dataViewer.Hide();
                }
                this._dataViewer = value;
                if (this._dataViewer != null)
                {
                    this._dataViewer.Show();
                }
                // InfoMessage is raised too, so bindings that depend on whether a report exists
                // re-read the message.
                this.OnPropertyChanged("HasDataViewer");
                this.OnPropertyChanged("InfoMessage");
            }
        }

        /// <summary>
        /// Gets whether a report is available.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "We use this field from XAML as Binding source.")]
        public bool HasDataViewer
        {
            get
            {
                return this.DataViewer != null;
            }
        }

        /// <summary>
        /// Gets the info message for current <see cref="ReportType"/>.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "We use this field from XAML as Binding source.")]
        public string InfoMessage
        {
            get 
            {
                // Picks the insufficient-rights resource when no project with the Owner role is
                // available, and otherwise the description of the current report type.
                return this.IsGettingReportAllowed == false ? 
                    Properties.Resources.ID_MsgInsufficientRights : Properties.Strings.ID_MsgCurrentReportTypeDescription;
            }
        }

        /// <summary>
        /// Gets whether curent user can get report or not
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "We use this field from XAML as Binding source.")]
        public bool IsGettingReportAllowed
        {
            get
            {
                return this._userCanGetOwnReportsOnly;
            }
        }

        /// <summary>
        /// Gets or sets the collection of the team projects, accessible for current user.
        /// </summary>
        public CollectionView Projects
        {
            get 
            {
                // The first read builds the list; it can still return null when the user owns no
                // project.
                if (this._projects == null)
                {
                    ReloadProjects();
                }

                return this._projects; 
            }
            private set 
            {
                this._projects = value;
                this.OnPropertyChanged("Projects");
            }
        }

        /// <summary>
        /// Gets the collection of the report types.
        /// </summary>
        public CollectionView ReportTypes
        {
            get 
            {
                if (this._reportTypes == null)
                {
                    // Entries are ordered with the default comparer of EnumDescription before
                    // being wrapped in a view.
                    this._reportTypes = new ListCollectionView
                        (EnumDescription<ReportType>.GetAllDescriptions().OrderBy(item => item).ToList());
                    // The two project-history report types disable reportTypePanel; any other type
                    // enables it again.
                    _reportTypes.CurrentChanged += delegate
                    {
                        ReportType type = ((EnumDescription<ReportType>)this.ReportTypes.CurrentItem).Value;
                        if (type == ReportType.SingleProjectHistory ||
                            type == ReportType.FullProjectHistory)
                        {
                            this.reportTypePanel.IsEnabled = false;
                        }
                        else
                        {
                            this.reportTypePanel.IsEnabled = true;
                        }
                    };
                }
                return this._reportTypes; 
            }
        }

        /// <summary>
        /// Gets the filter control. 
        /// </summary>
        public FloatingContainer FilterContainer
        {
            get
            {
                DataViewBase view = this.gridControl.View;
                if (view == null)
                {
                    return null;
                }

                // The grid view exposes no public member for its filter popup, so a non-public
                // instance field named FloatingContainer is read by reflection; null is returned
                // when the view or the field is absent.
                FieldInfo fieldInfo = this.gridControl.View.GetType().GetField("FloatingContainer", BindingFlags.NonPublic | BindingFlags.Instance);
                if (fieldInfo == null)
                {
                    return null;
                }

                return fieldInfo.GetValue(view) as FloatingContainer;
            }
        }

        /// <summary>
        /// Checks only non-deleted repositories of a local type; the first missing working
        /// directory shows a warning naming the repository description ({0}) and the directory
        /// ({1}), and then returns false without looking further.
        /// </summary>
        private static bool AreValidLocalRepositories(List<Project> projects)
        {
            foreach (Project project in projects)
            {
                foreach (Repository repository in project.Repositories)
                {
                    if (!repository.IsDeleted && VCConnectionHelper.IsLocalRepository(repository.Info.Type)
                        && !Directory.Exists(repository.WorkingDirectory))
                    {
                        string s = "The working directory {1} of repository {0} doesn't exist.\nCreate working directory or edit the repository settings";
                        MessageWindow.Show(string.Format(CultureInfo.InvariantCulture, s, repository.Description, repository.WorkingDirectory), MessageIconType.Warning);
                        return false;
                    }
                }
            }
            return true;
        }

        private void SetMaxDateValues()
        {
            startDateEdit.MaxValue = endDateEdit.MaxValue = DateTime.Now;
        }

        private void Projects_DataChanged(object sender, EventArgs e)
        {
            ReloadProjects();
        }

        private void ReloadProjects()
        {
            // Collects the projects where the user's role is Owner; the selection to restore
            // depends on the project filter option.
            List<Project> allAvailableProjects = new List<Project>();
            Project currentTFSProject = null;
            Project currentProject = null;
            Project actualCurrentProject = null;
            if (this._projects != null)
            {
                // Remembers the current selection before the list is replaced, so the All filter
                // mode can reselect the same project by Id.
                actualCurrentProject = this._projects.CurrentItem as Project;
            }

            ProjectFilterType projectFilterType = ReviewAssistantOptions.Instance.FilterOptions.ProjectFilter.FilterType;
            // With the Specified filter the storage's current project is preselected when the user
            // owns it.
            if (projectFilterType == ProjectFilterType.Specified)
            {
                currentProject = Storage.Instance.CurrentProject;
            }

            foreach (Project project in Storage.Instance.Projects.Items)
            {
                ProjectRole? role = Storage.Instance.Projects.GetProjectUserRole(project.Id);
                // Projects for which the user has no role at all are skipped before the role is
                // compared.
                if (role.HasValue == false)
                {
                    continue;
                }

                if (Storage.Instance.Projects.GetProjectUserRole(project.Id).Value == ProjectRole.Owner)
                {
                    allAvailableProjects.Add(project);
                    if (currentProject != null && project.Id == currentProject.Id)
                    {
                        currentTFSProject = project;
                    }
                }
            }

            // Without any owned project the report area is cleared and getting reports is
            // disallowed; Projects itself is left as it was.
            if (allAvailableProjects.Count == 0)
            {
                this.DataViewer = null;
                this.noDataLabel.Visibility = Visibility.Visible;
                this.titleLabel.Content = null;

                this._userCanGetOwnReportsOnly = false;
            }
            else
            {
                this._userCanGetOwnReportsOnly = true;
                Project allProject = new Project()
                {
                    Name = Properties.Strings.ID_AllProjects
                };
                // Sorting happens before the all-projects entry is inserted, so that entry always
                // stays first regardless of its name.
                allAvailableProjects.Sort((first, second) => PerformSortOperation(first, second));
                allAvailableProjects.Insert(0, allProject);
                this.Projects = new ListCollectionView(allAvailableProjects);
                // In All mode the previously selected project is found again by Id in the new
                // list, since the list holds the objects taken from Storage.
                if (projectFilterType == ProjectFilterType.All && actualCurrentProject != null)
                {
                    foreach (Project availableProject in allAvailableProjects)
                    {
                        if (availableProject.Id == actualCurrentProject.Id)
                        {
                            currentTFSProject = availableProject;
                            break;
                        }
                    }
                }

                // Falls back to the all-projects entry when neither the current project nor the
                // previous selection was found.
                this.Projects.MoveCurrentTo(currentTFSProject ?? allProject);
            }

            this.OnPropertyChanged("HasDataViewer");
            this.OnPropertyChanged("IsGettingReportAllowed");
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Raises PropertyChanged with this page as sender; nothing happens when no handler is
            // attached.
            if (this.PropertyChangedDelegate != null)
            {
                this.PropertyChangedDelegate(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void OnGetReportButtonClick(object arg, RoutedEventArgs by)
        {
            // The wait cursor is set for the whole fetch and the previous cursor is restored in
            // finally, even on failure.
            Cursor prevCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                ReportType reportType = ((EnumDescription<ReportType>)this.ReportTypes.CurrentItem).Value;
                Project project = (Project)this.Projects.CurrentItem;
                DateTime fromDate = this.startDateEdit.DateTime;
                // One day is added so the chosen end date is included in full; for example, an end
                // of 31 January queries up to 1 February at midnight.
                DateTime toDate = this.endDateEdit.DateTime.AddDays(1);
                bool apiError = false;
                ReportParameters parameters = new ReportParameters();
                // Code coverage needs the revisions of each repository in the range; a VCException
                // is passed to IOperationFailedProvider and the report is then skipped.
                if (reportType == ReportType.CodeCoverage)
                {
                    CodeCoverageReportParameters codeCoverageParameters = new CodeCoverageReportParameters();
                    parameters = codeCoverageParameters;
                    Dictionary<Guid, List<RevisionData>> repositoriesAndRevisions = null;
                    try
                    {
                        repositoriesAndRevisions = GetRevisions(fromDate, toDate, project);
                    }
                    catch (VCException ex)
                    {
                        GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex);
                    }
                    // A null or empty revision map sets apiError, so no report is requested from
                    // Storage and report stays null.
                    if (repositoriesAndRevisions == null || repositoriesAndRevisions.Count == 0)
                    {
                        apiError = true;
                    }
                    else
                    {
                        codeCoverageParameters.RepositoriesAndRevisions = repositoriesAndRevisions;
                    }
                }

                parameters.EndDate = toDate;
                parameters.StartDate = fromDate;
                parameters.ReportType = reportType;
                // A project whose Id is Guid.Empty, as used for the all-projects choice, leaves
                // ProjectId unset so the report covers every project.
                if (project.Id != System.Guid.Empty)
                {
                    parameters.ProjectId = project.Id;
                }

                ReportData report = apiError ? null : Storage.Instance.GetReport(parameters);

                // parameters and _reportParameters are the same object, so moving EndDate back a
                // day here also changes parameters; this must come after GetReport has used the
                // exclusive end, and gives back the inclusive date for the title and the printout.
                this._reportParameters = parameters;
                this._reportParameters.EndDate = this._reportParameters.EndDate.AddDays(-1);
                if (ReportsCore.IsEmpty(report))
                {
                    this.noDataLabel.Visibility = Visibility.Visible;
                    this.DataViewer = null;

                }
                else
                {
                    this.noDataLabel.Visibility = Visibility.Hidden;
                    // Code review details are shown in the forms host as pages; every other report
                    // type goes to the grid.
                    if (reportType == ReportType.CodeReviewDetails)
                    {
                        this.DataViewer = new PageDataViewer(this.formsHost, this._reportParameters, report);
                    }
                    else
                    {
                        this.DataViewer = new GridDataViewer(this.gridControl, this._reportParameters, report);
                    }
                }
                // The project part of the title appears only when ProjectId was set; both dates
                // come from _reportParameters, so the end shown is the inclusive last day.
                this.titleLabel.Content = string.Format(CultureInfo.CurrentCulture,
                    Properties.Resources.statusLabelTemplate,
                    this.ReportTypes.CurrentItem.ToString(),
                    parameters.ProjectId.HasValue == true ? "project: " + project.Name + "; period: " : "period: ",
                    this._reportParameters.StartDate.ToShortDateString(),
                    this._reportParameters.EndDate.ToShortDateString());
            }
            catch (Exception ex)
            {
                GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex);
            }
            finally
            {
                Mouse.OverrideCursor = prevCursor;
            }
        }

        /// <summary>
        /// Returns a map from repository Id to its revisions between fromDate and toDate, or null
        /// when no project is selected, a local working directory is missing, or any repository
        /// query fails.
        /// </summary>
        private Dictionary<Guid, List<RevisionData>> GetRevisions(DateTime fromDate, DateTime toDate, Project project)
        {
            List<Project> projects = new List<Project>();
            // A real project is queried alone; the all-projects choice expands to every listed
            // project with a non-empty Id.
            if (project.Id != Guid.Empty)
            {
                projects = new List<Project>() { project };
            }
            else
            {
                foreach (Project currentProject in this.Projects.SourceCollection)
                {
                    if (currentProject.Id != Guid.Empty)
                    {
                        projects.Add(currentProject);
                    }
                }
            }
            if (projects.Count == 0)
            {
                return null;
            }
            Dictionary<Guid, List<RevisionData>> repositoriesAndRevisions = new Dictionary<Guid, List<RevisionData>>();
            // The directory check runs over all projects before any connection is opened, so a
            // missing working directory stops the whole collection after a single warning.
            if (!AreValidLocalRepositories(projects))
            {
                return null;
            }
            foreach (Project currentProject in projects)
            {
                foreach (Repository repository in currentProject.Repositories)
                {
                    // Repositories that are deleted or have type None are skipped; each remaining
                    // one gets its own connection, disposed by the using block.
                    if (!repository.IsDeleted && repository.Info.Type != RepositoryType.None)
                    {
                        using (VCConnection connection = VCConnectionFactory.CreateConnection(repository))
                        {
                            VCRevisionsFilter filter = new VCRevisionsFilter(fromDate, toDate);
                            var revisionsResult = connection.GetRevisions(filter);
                            // A failed or empty result for one repository discards everything
                            // gathered so far by returning null.
                            if (revisionsResult.Value == null || revisionsResult.ResultType != VCOperationResultType.Success)
                            {
                                return null;
                            }

                            List<RevisionData> revisions;
                            // Revisions are grouped under the repository Id; the list is created
                            // on the first use of an Id and appended to later.
                            if (!repositoriesAndRevisions.TryGetValue(repository.Id, out revisions))
                            {
                                revisions = new List<RevisionData>();
                                repositoriesAndRevisions.Add(repository.Id, revisions);
                            }
                            foreach (VCRevision revision in revisionsResult.Value)
                            {
                                RevisionData revisionData = new RevisionData()
                                {
                                    Id = revision.Id,
                                    DisplayId = revision.DisplayId,
                                    Author = revision.Author,
                                    Description = revision.Description,
                                    Date = revision.DateTime
                                };

                                revisions.Add(revisionData);
                            }
                        }
                    }
                }
            }
            return repositoriesAndRevisions;
        }

        /// <summary>
        /// Uses the DataViewer and _reportParameters set by the last Get report; any exception is
        /// passed to IOperationFailedProvider.
        /// </summary>
        private void OnPrintReportButtonClick(object arg, RoutedEventArgs by)
        {
            try
            {
                DocumentPreviewWindow window = new DocumentPreviewWindow();
                window.Owner = Application.Current.MainWindow;
                // The preview window takes this page's theme and the main window as its owner.
                ThemeManager.SetTheme(window, ThemeManager.GetTheme(this));
                window.ShowTitle = true;
                window.Title = this.titleLabel.Content.ToString();
                // The print title joins the report type description with spaces removed and the
                // inclusive start and end dates, formatted by the FileTemplate resource.
                string printTitle = string.Format(CultureInfo.InvariantCulture, 
                    Properties.Strings.FileTemplate,
                    EnumDescription.FromValue<ReportType>(_reportParameters.ReportType).ToString().Replace(" ", string.Empty),
                    _reportParameters.StartDate, _reportParameters.EndDate);
                this.DataViewer.Print(window, printTitle);
            }
            catch (Exception ex)
            {
                GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex);
            }
        }

        /// <summary>
        /// Opens the filter editor of the current DataViewer; an exception is passed to
        /// IOperationFailedProvider.
        /// </summary>
        private void OnEditFilterButtonClick(object arg, RoutedEventArgs by)
        {
            try
            {
                this.DataViewer.EditFilter();
            }
            catch (Exception ex)
            {
                GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex);
            }
        }

        /// <summary>
        /// Clears the filter of the current DataViewer; an exception is passed to
        /// IOperationFailedProvider.
        /// </summary>
        private void OnResetFilterButtonClick(object arg, RoutedEventArgs by)
        {
            try
            {
                this.DataViewer.Reset();
            }
            catch (Exception ex)
            {
                GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex);
            }
        }

        private void OnStartDateEditValueChanging(object sender, EditValueChangingEventArgs e)
        {
            // The checks run only after load, so the default dates assigned in the constructor are
            // not corrected.
            if (this.IsLoaded)
            {
                DateTime newDate = (DateTime)e.NewValue;
                // A start past the end pushes the end to the day after the new start; for example,
                // start 10 May with end 5 May makes the end 11 May.
                if (newDate > this.endDateEdit.DateTime)
                {
                    this.endDateEdit.DateTime = newDate.AddDays(1);
                }
                // A future start is rejected and replaced by yesterday; the replacement is queued
                // on the dispatcher so it runs after the current change has been cancelled.
                if (newDate > DateTime.Today)
                {
                    e.IsCancel = true;
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Render,
                        new Action(() => this.startDateEdit.DateTime = DateTime.Today.AddDays(-1)));
                }
            }
        }

        private void OnEndDateEditValueChanging(object sender, EditValueChangingEventArgs e)
        {
            if (this.IsLoaded)
            {
                DateTime newDate = (DateTime)e.NewValue;
                // An end before the start pulls the start to the day before the new end; for
                // example, end 3 May with start 8 May makes the start 2 May.
                if (newDate < this.startDateEdit.DateTime)
                {
                    this.startDateEdit.DateTime = newDate.AddDays(-1);
                }
                // A future end is rejected and replaced by today, queued on the dispatcher in the
                // same way as for the start date.
                if (newDate > DateTime.Today)
                {
                    e.IsCancel = true;
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Render,
                        new Action(() => this.endDateEdit.DateTime = DateTime.Today));
                }
            }
        }

        private void startDateEdit_GotFocus(object sender, RoutedEventArgs e)
        {
            SetMaxDateValues();
        }

        /// <summary>
        /// Orders projects by name using the current culture, which is the order the project list
        /// is shown in.
        /// </summary>
        private static int PerformSortOperation(Project first, Project second)
        {
            return string.Compare(first.Name, second.Name, StringComparison.CurrentCulture);
        }

    }
}
