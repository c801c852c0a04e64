/*
 * Holds the client's options as one root object made of twelve parts, written to and read from an
 * XML file with XmlSerializer. The constructor subscribes the root to each part's Changed event,
 * so a change that any part reports is reported again by the root through PartChanged. Load
 * deserializes a separate instance and copies its values part by part into the existing objects
 * through Assign, with IsLoading set meanwhile. Storage checks that flag so that FilterOptions
 * changes made during loading do not reload its data. Dictionaries are written through
 * DictionarySerializationAdapter properties, and the log-on cache is not written at all.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.VersionControl;

namespace Devart.ReviewAssistant.Store
{
    /// <summary>
    /// The client's options, kept in one XML file; a change of any part raises Changed.
    /// </summary>
    public class ReviewAssistantOptions : ModelBase<ReviewAssistantOptions>
    {
        /// <summary>
        /// Created on the first read of Instance and kept for the rest of the process.
        /// </summary>
        private static ReviewAssistantOptions instance;

        public ReviewAssistantOptions()
        {
            ConnectionOptions = new ConnectionOptions();
            FilterOptions = new FilterOptions();
            UnreadOptions = new UnreadOptions();
            ChooseRevisionDialogOptions = new ChooseRevisionDialogOptions();
            VersionControlOptions = new VersionControlOptions();
            DiffToolOptions = new DiffToolOptions();
            ReportOptions = new ReportOptions();
            LayoutOptions = new LayoutOptions();
            GeneralOptions = new GeneralOptions();
            RecentReviewersOptions = new RecentReviewersOptions();
            RevisionFilterOptions = new RevisionFilterOptions();
            RepositoryOptions = new RepositoryOptions();
            // Every part must exist before this loop runs. The list covers all twelve part
            // properties, so a part added later must also be added here and to AssignInternal, or
            // its changes go unreported and it is not loaded.
            foreach (ModelBase part in new ModelBase[] { ConnectionOptions, FilterOptions, UnreadOptions, ChooseRevisionDialogOptions, VersionControlOptions, DiffToolOptions, ReportOptions, LayoutOptions, GeneralOptions, RecentReviewersOptions, RevisionFilterOptions, RepositoryOptions })
                part.Changed.AddHandler(this, PartChanged);
        }

        public static ReviewAssistantOptions Instance
        {
            get { return instance ?? (instance = new ReviewAssistantOptions()); }
        }

        public ConnectionOptions ConnectionOptions { get; set; }

        public FilterOptions FilterOptions { get; set; }

        public UnreadOptions UnreadOptions { get; set; }

        public ChooseRevisionDialogOptions ChooseRevisionDialogOptions { get; set; }

        public VersionControlOptions VersionControlOptions { get; set; }

        public DiffToolOptions DiffToolOptions { get; set; }

        public ReportOptions ReportOptions { get; set; }

        public LayoutOptions LayoutOptions { get; set; }

        public GeneralOptions GeneralOptions { get; set; }

        public RecentReviewersOptions RecentReviewersOptions { get; set; }

        public RevisionFilterOptions RevisionFilterOptions { get; set; }

        public RepositoryOptions RepositoryOptions { get; set; }

        /// <summary>
        /// True while Load assigns the values read from the file.
        /// </summary>
        [XmlIgnore]
        public bool IsLoading { get; private set; }

        public void Load(string fileName)
        {
            ReviewAssistantOptions loaded;
            // File.OpenRead throws if the file is missing, and a malformed file makes Deserialize
            // throw. Either failure happens before IsLoading is set and before any current value
            // is touched.
            using (var stream = File.OpenRead(fileName))
                loaded = (ReviewAssistantOptions)new XmlSerializer(typeof(ReviewAssistantOptions)).Deserialize(stream);
            // IsLoading is set only around Assign, so handlers that see the copy's changes can
            // tell them apart from user edits. The finally block clears the flag even if Assign
            // throws.
            IsLoading = true;
            try
            {
                // The values are copied into the existing part objects rather than replacing them.
                // This keeps the handlers subscribed in the constructor, and the references others
                // hold, valid.
                Assign(loaded);
            }
            finally
            {
                IsLoading = false;
            }
        }

        public void Save(string fileName)
        {
            // File.Create replaces an existing file. IsLoading is marked XmlIgnore, so it is not
            // written.
            using (var stream = File.Create(fileName))
                new XmlSerializer(typeof(ReviewAssistantOptions)).Serialize(stream, this);
        }

        protected override void AssignInternal(ReviewAssistantOptions obj)
        {
            // Each part copies its own values. Some parts report each changed property, so one
            // Load can raise the root's Changed several times.
            ConnectionOptions.Assign(obj.ConnectionOptions);
            FilterOptions.Assign(obj.FilterOptions);
            UnreadOptions.Assign(obj.UnreadOptions);
            ChooseRevisionDialogOptions.Assign(obj.ChooseRevisionDialogOptions);
            VersionControlOptions.Assign(obj.VersionControlOptions);
            DiffToolOptions.Assign(obj.DiffToolOptions);
            ReportOptions.Assign(obj.ReportOptions);
            LayoutOptions.Assign(obj.LayoutOptions);
            GeneralOptions.Assign(obj.GeneralOptions);
            RecentReviewersOptions.Assign(obj.RecentReviewersOptions);
            RevisionFilterOptions.Assign(obj.RevisionFilterOptions);
            RepositoryOptions.Assign(obj.RepositoryOptions);
        }

        private void PartChanged(object sender, EventArgs e)
        {
            OnChange();
        }
    }

    /// <summary>
    /// Which projects the board and the store load.
    /// </summary>
    public class FilterOptions : ModelBase<FilterOptions>
    {
        private ProjectFilter projectFilter = new ProjectFilter(true);
        private DataFilterType filterType;
        private int? versionSince;

        public ProjectFilter ProjectFilter
        {
            get { return projectFilter; }
            set
            {
                // Unlike the setters that compare first, this setter stores the value and reports
                // a change even when it is unchanged. Storage handles FilterOptions changes
                // outside Load by calling GetData, so every assignment here can start a reload.
                BeginUpdate();
                try
                {
                    projectFilter = value;
                    OnChange();
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// The name of the one project the filter picks; null when it picks no single loaded project.
        /// </summary>
        public string ProjectName
        {
            get
            {
                // A project is looked up only for a Specified filter, by ProjectId in Storage's
                // loaded projects. Reading this property creates the Storage instance if it does
                // not exist yet.
                Project project = projectFilter.FilterType == ProjectFilterType.Specified ? Storage.Instance.Projects.GetItemById(projectFilter.ProjectId) : null;
                // Null both for other filter types and for an id that matches no loaded project.
                return project != null ? project.Name : null;
            }
        }

        /// <summary>
        /// Which reviews the store loads.
        /// </summary>
        public DataFilterType FilterType
        {
            get { return filterType; }
            set
            {
                BeginUpdate();
                try
                {
                    filterType = value;
                    OnChange();
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// The row version from which the store loads; null for all.
        /// </summary>
        public int? VersionSince
        {
            get { return versionSince; }
            set
            {
                BeginUpdate();
                try
                {
                    versionSince = value;
                    OnChange();
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        protected override void AssignInternal(FilterOptions obj)
        {
            // A new ProjectFilter receives the two values, so this object never shares the
            // source's filter instance. Later edits to obj's filter do not reach this one.
            ProjectFilter = new ProjectFilter { FilterType = obj.ProjectFilter.FilterType, ProjectId = obj.ProjectFilter.ProjectId };
            // Each of the three assignments reports its own change. Outside Load, Storage's
            // handler could reload once for each of them.
            FilterType = obj.FilterType;
            VersionSince = obj.VersionSince;
        }
    }

    /// <summary>
    /// The paths of the version-control clients and the log-on data entered per repository.
    /// </summary>
    public class VersionControlOptions : ModelBase<VersionControlOptions>
    {
        /// <summary>
        /// A private field with no public property, so XmlSerializer does not write it and
        /// AssignInternal does not copy it. Log-on data lives only in this object's memory.
        /// </summary>
        private readonly Dictionary<string, VCLogOnInfo> loginCache = new Dictionary<string, VCLogOnInfo>();
        private string subversionPath;
        private string gitPath;
        private string mercurialPath;
        private string perforcePath;

        public string SubversionPath
        {
            get { return subversionPath; }
            set { SetPath(ref subversionPath, value); }
        }

        public string GitPath
        {
            get { return gitPath; }
            set { SetPath(ref gitPath, value); }
        }

        public string MercurialPath
        {
            get { return mercurialPath; }
            set { SetPath(ref mercurialPath, value); }
        }

        public string PerforcePath
        {
            get { return perforcePath; }
            set { SetPath(ref perforcePath, value); }
        }

        /// <summary>
        /// The log-on data last entered for the repository, for this session only.
        /// </summary>
        public VCLogOnInfo GetLoginInfoFromCache(RepositoryInfo repositoryInfo)
        {
            VCLogOnInfo logOnInfo;
            // TryGetValue sets logOnInfo to null when the key is absent, so an unknown repository
            // gives null.
            loginCache.TryGetValue(GetCacheKey(repositoryInfo), out logOnInfo);
            return logOnInfo;
        }

        public void PutLoginInfoToCache(RepositoryInfo repositoryInfo, VCLogOnInfo logOnInfo)
        {
            // An earlier entry under the same key is overwritten. No change is reported here,
            // while ClearCache reports one.
            loginCache[GetCacheKey(repositoryInfo)] = logOnInfo;
        }

        /// <summary>
        /// True while log-on data of some repository is kept.
        /// </summary>
        [XmlIgnore]
        public bool AreLoginsStored
        {
            // Counts entries, so an entry stored with a null VCLogOnInfo still counts.
            get { return loginCache.Count > 0; }
        }

        /// <summary>
        /// Forgets the log-on data of all repositories.
        /// </summary>
        public void ClearCache()
        {
            // The change is reported even when the cache was already empty.
            BeginUpdate();
            try
            {
                loginCache.Clear();
                OnChange();
            }
            finally
            {
                EndUpdate();
            }
        }

        protected override void AssignInternal(VersionControlOptions obj)
        {
            // Only the paths are copied, and SetPath reports only those that differ.
            SubversionPath = obj.SubversionPath;
            GitPath = obj.GitPath;
            MercurialPath = obj.MercurialPath;
            PerforcePath = obj.PerforcePath;
        }

        private static string GetCacheKey(RepositoryInfo repositoryInfo)
        {
            // The type, host and remote directory are joined with '|'. For example, host "srv" and
            // remote directory "trunk" give "<type>|srv|trunk", so two RepositoryInfo objects that
            // agree on all three share one entry. Null parts concatenate as empty strings.
            return repositoryInfo.Type + "|" + repositoryInfo.Host + "|" + repositoryInfo.RemoteDirectory;
        }

        private void SetPath(ref string field, string value)
        {
            // String != compares ordinally, so a path that differs only in letter case counts as a
            // change and is reported.
            if (field != value)
            {
                BeginUpdate();
                try
                {
                    field = value;
                    OnChange();
                }
                finally
                {
                    EndUpdate();
                }
            }
        }
    }

    /// <summary>
    /// The working folder chosen on this computer for each repository; the server knows only the
    /// default one.
    /// </summary>
    public class RepositoryOptions : ModelBase<RepositoryOptions>
    {
        /// <summary>
        /// The folders are keyed by repository id. Storage's LinkProject reads them when projects
        /// load and uses a folder only when one is found here.
        /// </summary>
        private readonly Dictionary<Guid, string> workingDirectories = new Dictionary<Guid, string>();

        /// <summary>
        /// Exposed only for XML serialization; each entry is written as a Repository element.
        /// </summary>
        [XmlArrayItem("Repository")]
        [XmlArray("WorkingDirectories")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DictionarySerializationAdapter<Guid, string> WorkingDirectories
        {
            // Each read builds a new adapter over the same dictionary, unlike ReportOptions, which
            // keeps one adapter.
            get { return DictionarySerializationAdapter.From(workingDirectories); }
        }

        /// <summary>
        /// Null for a repository with no chosen folder.
        /// </summary>
        public string GetWorkingDirectory(Guid repositoryId)
        {
            string workingDirectory;
            // TryGetValue leaves the result null when the id is absent. A stored null also returns
            // null, and Storage then keeps the server's folder.
            workingDirectories.TryGetValue(repositoryId, out workingDirectory);
            return workingDirectory;
        }

        public void SetWorkingDirectory(Guid repositoryId, string workingDirectory)
        {
            // Adds or replaces the entry and always reports a change, even if the folder is the
            // same.
            workingDirectories[repositoryId] = workingDirectory;
            OnChange();
        }

        protected override void AssignInternal(RepositoryOptions obj)
        {
            // Replaces all entries, so ids missing from obj are removed. The source's private
            // dictionary is read directly, which is allowed within the same class.
            workingDirectories.Clear();
            foreach (KeyValuePair<Guid, string> item in obj.workingDirectories)
                workingDirectories.Add(item.Key, item.Value);
        }
    }

    /// <summary>
    /// Which tool shows the differences of two file revisions.
    /// </summary>
    public class DiffToolOptions : ModelBase<DiffToolOptions>
    {
        private ComparerType comparisonType;
        private string thirdPartyComparisonCommand;
        private string thirdPartyComparisonArgs;

        public enum ComparerType
        {
            BuiltIn,
            CodeCompare,
            External
        }

        public ComparerType ComparisonType
        {
            get { return comparisonType; }
            set
            {
                // Like the other two setters of this class, this one reports only a real change,
                // so AssignInternal reports only the values that differ.
                if (comparisonType != value)
                {
                    BeginUpdate();
                    try
                    {
                        comparisonType = value;
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        public string ThirdPartyComparisonCommand
        {
            get { return thirdPartyComparisonCommand; }
            set
            {
                if (thirdPartyComparisonCommand != value)
                {
                    BeginUpdate();
                    try
                    {
                        thirdPartyComparisonCommand = value;
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        public string ThirdPartyComparisonArgs
        {
            get { return thirdPartyComparisonArgs; }
            set
            {
                if (thirdPartyComparisonArgs != value)
                {
                    BeginUpdate();
                    try
                    {
                        thirdPartyComparisonArgs = value;
                        OnChange();
                    }
                    finally
                    {
                        EndUpdate();
                    }
                }
            }
        }

        protected override void AssignInternal(DiffToolOptions obj)
        {
            ComparisonType = obj.ComparisonType;
            ThirdPartyComparisonCommand = obj.ThirdPartyComparisonCommand;
            ThirdPartyComparisonArgs = obj.ThirdPartyComparisonArgs;
        }
    }

    /// <summary>
    /// The grid layout kept per report type.
    /// </summary>
    public class ReportOptions : ModelBase<ReportOptions>
    {
        /// <summary>
        /// Maps each report type to its layout. The entries are reference objects that are shared,
        /// not copied.
        /// </summary>
        private readonly Dictionary<ReportType, ReportSettings> settings = new Dictionary<ReportType, ReportSettings>();
        private readonly DictionarySerializationAdapter<ReportType, ReportSettings> settingsAdapter;

        public ReportOptions()
        {
            // The adapter is built once over the settings dictionary, and the property always
            // returns this same object.
            settingsAdapter = DictionarySerializationAdapter.From(settings);
        }

        [XmlArrayItem("Report")]
        [XmlArray("Reports")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DictionarySerializationAdapter<ReportType, ReportSettings> ReportSettingsSerializationAdapter
        {
            get { return settingsAdapter; }
        }

        /// <summary>
        /// Null for a report type with no stored layout.
        /// </summary>
        public ReportSettings GetReportSettings(ReportType reportType)
        {
            ReportSettings result;
            settings.TryGetValue(reportType, out result);
            return result;
        }

        public void SetReportSettings(ReportType reportType, ReportSettings reportSettings)
        {
            // The caller's object is stored by reference. Later edits to that object change the
            // stored layout without any change being reported.
            settings[reportType] = reportSettings;
            OnChange();
        }

        public void RemoveReportSettings(ReportType reportType)
        {
            // A change is reported only when an entry was actually removed.
            if (settings.Remove(reportType))
                OnChange();
        }

        protected override void AssignInternal(ReportOptions obj)
        {
            // Replaces every entry with obj's entries. The ReportSettings objects are shared with
            // obj, not copied, so edits to one show in the other.
            settings.Clear();
            foreach (KeyValuePair<ReportType, ReportSettings> item in obj.settings)
                settings.Add(item.Key, item.Value);
        }
    }

    /// <summary>
    /// The filter, hidden, sorted and grouped columns of a report grid.
    /// </summary>
    public class ReportSettings
    {
        public ReportSettings()
        {
            HiddenColumns = new List<string>();
            SortedColumns = new List<string>();
            GroupColumns = new Dictionary<string, bool>();
        }

        public string FilterString { get; set; }

        public List<string> HiddenColumns { get; set; }

        public List<string> SortedColumns { get; set; }

        [XmlIgnore]
        public Dictionary<string, bool> GroupColumns { get; set; }

        [XmlArrayItem("Column")]
        [XmlArray("GroupColumns")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DictionarySerializationAdapter<string, bool> GroupColumnsSerializationAdapter
        {
            get { return DictionarySerializationAdapter.From(GroupColumns); }
        }
    }

    /// <summary>
    /// The last revision-list filter of a repository.
    /// </summary>
    public class RevisionFilter
    {
        /// <summary>
        /// One shared instance with Author and Branch null and RevisionLimit 0.
        /// </summary>
        public static readonly RevisionFilter EmptyFilter = new RevisionFilter();

        public RevisionFilter()
        {
        }

        public RevisionFilter(string author, string branch, int revisionLimit)
        {
            Author = author;
            Branch = branch;
            RevisionLimit = revisionLimit;
        }

        public string Author { get; set; }

        public string Branch { get; set; }

        public int RevisionLimit { get; set; }

        /// <summary>
        /// filter must not be null, because its properties are read directly.
        /// </summary>
        public void Assign(RevisionFilter filter)
        {
            Author = filter.Author;
            Branch = filter.Branch;
            RevisionLimit = filter.RevisionLimit;
        }

        public bool IsEquals(RevisionFilter filter)
        {
            // False for null. Strings compare ordinally, and two null Authors or Branches count as
            // equal, so two EmptyFilter-like instances are equal.
            return filter != null && Author == filter.Author && Branch == filter.Branch && RevisionLimit == filter.RevisionLimit;
        }
    }
}
