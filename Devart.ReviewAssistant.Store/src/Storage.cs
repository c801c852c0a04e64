using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.VersionControl;

namespace Devart.ReviewAssistant.Store
{
    /// <summary>
    /// The client's store: logs in to the server, loads projects, users, reviews, comments and
    /// positions into the local cache and sends what the user changes through the synchronizers.
    /// </summary>
    public class Storage : IStorageContext
    {
        /// <summary>
        /// The category of an update of all the store's data.
        /// </summary>
        public static readonly object CommonCategory = new object();

        private static Storage instance;

        private readonly StoreContext context;
        private readonly LocalStorage localStorage;
        private readonly StorageSynchronizer storageSynchronizer;
        private EventHandler projectsLoaded;
        private Project currentProject;

        private Storage()
        {
            context = new StoreContext(this);
            localStorage = new LocalStorage(this, context);
            Users = new UsersSynchronizer(localStorage);
            Projects = new ProjectsSynchronizer(localStorage);
            Reviews = new ReviewsSynchronizer(localStorage);
            Comments = new CommentsSynchronizer(localStorage);
            Replies = new RepliesSynchronizer(localStorage);
            storageSynchronizer = new StorageSynchronizer(this);
            Positions = new PositionsSynchronizer(context);
            Updating = new WeakEvent<EventHandler<StorageChangeEventArgs>, StorageChangeEventArgs>(this);
            Updated = new WeakEvent<EventHandler<StorageChangeEventArgs>, StorageChangeEventArgs>(this);
            IsEmpty = true;
            ReviewAssistantOptions.Instance.FilterOptions.Changed.AddHandler(this, FilterOptionsChanged);
        }

        public static Storage Instance
        {
            get { return instance ?? (instance = new Storage()); }
        }

        #region Events

        public WeakEvent<EventHandler<StorageChangeEventArgs>, StorageChangeEventArgs> Updating { get; private set; }

        public WeakEvent<EventHandler<StorageChangeEventArgs>, StorageChangeEventArgs> Updated { get; private set; }

        /// <summary>
        /// Raised before an update that the user did not ask for; a handler may cancel it.
        /// </summary>
        public event CancelEventHandler AutoUpdating;

        /// <summary>
        /// Raised when a call to the server fails.
        /// </summary>
        public event ParamEventHandler<StorageError> Error;

        /// <summary>
        /// Raised to collect the changes that are not saved yet.
        /// </summary>
        public event ParamEventHandler<ChangeItemCollection> GetChanges;

        public event EventHandler CurrentProjectChanged;

        #endregion

        #region State

        public User CurrentUser { get; private set; }

        public bool IsAuthenticated
        {
            get { return CurrentUser != null; }
        }

        public bool IsAdminAuthenticated
        {
            get { return CurrentUser != null && CurrentUser.IsAdmin; }
        }

        /// <summary>
        /// True until data is loaded from the server and again after ClearData.
        /// </summary>
        public bool IsEmpty { get; private set; }

        public bool IsInUpdate { get; private set; }

        public Project CurrentProject
        {
            get { return currentProject; }
        }

        #endregion

        #region Synchronizers

        public UsersSynchronizer Users { get; private set; }

        public ProjectsSynchronizer Projects { get; private set; }

        public ReviewsSynchronizer Reviews { get; private set; }

        public CommentsSynchronizer Comments { get; private set; }

        public RepliesSynchronizer Replies { get; private set; }

        public PositionsSynchronizer Positions { get; private set; }

        public StorageSynchronizer GetStorageSynchronizer()
        {
            return storageSynchronizer;
        }

        /// <summary>
        /// Calls the handler each time the projects have been loaded from the server.
        /// </summary>
        public void ProjectsLoaded(EventHandler handler)
        {
            projectsLoaded += handler;
        }

        #endregion

        #region Server operations

        /// <summary>
        /// Loads all data from the server. An update the user did not ask for can be cancelled
        /// through AutoUpdating, and its errors are reported in silent mode.
        /// </summary>
        public void GetData(bool userRequest)
        {
            if (!userRequest && AutoUpdating != null)
            {
                var args = new CancelEventArgs();
                AutoUpdating(this, args);
                if (args.Cancel)
                    return;
            }

            IsInUpdate = true;
            Updating.Invoke(new StorageChangeEventArgs(CommonCategory));
            try
            {
                ReviewAssistantData data = null;
                OperationResult result = Perform(userRequest, (service, loginInfo) =>
                {
                    var checkResult = BindingHelper.CheckContract(service, context.ServerUrl);
                    if (checkResult.IsError)
                        return checkResult;
                    FilterOptions filterOptions = ReviewAssistantOptions.Instance.FilterOptions;
                    var filter = new DataFilter { ProjectFilter = filterOptions.ProjectFilter, FilterType = filterOptions.FilterType, VersionSince = filterOptions.VersionSince, Version = -1 };
                    return service.GetData(loginInfo, filter, out data);
                });
                if (result.IsOk && data != null)
                    Load(data);
            }
            finally
            {
                IsInUpdate = false;
                Updated.Invoke(new StorageChangeEventArgs(CommonCategory));
            }
        }

        public bool CheckServerConnection()
        {
            try
            {
                return context.With((service, loginInfo) => BindingHelper.CheckContract(service, context.ServerUrl), false).IsOk;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool CheckLogin()
        {
            return Perform(true, (service, loginInfo) => service.CheckLogin(loginInfo)).IsOk;
        }

        public ReviewStatusData GetReviewStatus(string projectId, int reviewNumericId)
        {
            return GetReviewStatus(projectId, reviewNumericId, 0);
        }

        public ReviewStatusData GetReviewStatus(string projectId, int reviewNumericId, int commentNumericId)
        {
            ReviewStatusData statusData = null;
            OperationResult result = Perform(true, (service, loginInfo) => service.GetReviewStatus(loginInfo, default(DataFilterType), projectId, reviewNumericId, commentNumericId, out statusData));
            return result.IsOk ? statusData : null;
        }

        public ReportData GetReport(ReportParameters parameters)
        {
            ReportData data = null;
            OperationResult result = Perform(true, (service, loginInfo) => service.GetReport(loginInfo, parameters, out data));
            return result.IsOk ? data : null;
        }

        /// <summary>
        /// The review state of each of the revisions on the server, by revision id; null when the
        /// server gave none.
        /// </summary>
        public Dictionary<string, RevisionInfo> GetRevisionsStatus(Guid repositoryId, VCRevision[] revisions)
        {
            Dictionary<string, RevisionInfo> status = null;
            string[] ids = revisions.Select(revision => revision.Id).ToArray();
            OperationResult result = Perform(true, (service, loginInfo) => service.GetRevisionsInformation(repositoryId, ids, null, out status));
            return result.IsOk ? status : null;
        }

        public IList<string> GetAvailableDomains()
        {
            IList<string> domains = new List<string>();
            Perform(true, (service, loginInfo) =>
            {
                domains = service.GetAvailableDomains(loginInfo) ?? domains;
                return OperationResult.Ok;
            });
            return domains;
        }

        /// <summary>
        /// The new password comes encoded, as the password boxes and the connection options hold it.
        /// </summary>
        public bool SetNewPassword(string userLogin, string newPassword)
        {
            return Perform(true, (service, loginInfo) => service.SetNewPassword(userLogin, PasswordEncodeHelper.DecodePassword(newPassword))).IsOk;
        }

        #endregion

        #region Local operations

        public void SetCurrentProject(Project project)
        {
            if (currentProject == project)
                return;
            currentProject = project;
            if (CurrentProjectChanged != null)
                CurrentProjectChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Collects the changes that are not saved yet; with commit they are saved, otherwise
        /// dropped. False when a change could not be saved or dropped.
        /// </summary>
        public bool CheckAndResolveChanges(bool commit)
        {
            var changes = new ChangeItemCollection();
            if (GetChanges != null)
                GetChanges(this, ParamEventArgs.From(changes));
            bool result = true;
            foreach (ChangeItem change in changes)
                result &= commit ? change.CommitAction(true) : change.CancelAction();
            return result;
        }

        /// <summary>
        /// Forgets all loaded data and the logged in user.
        /// </summary>
        public void ClearData()
        {
            Updating.Invoke(new StorageChangeEventArgs(CommonCategory));
            Load(new ReviewAssistantData());
            CurrentUser = null;
            IsEmpty = true;
            Updated.Invoke(new StorageChangeEventArgs(CommonCategory));
        }

        #endregion

        /// <summary>
        /// Runs a server operation; a failure is raised through Error and returned.
        /// </summary>
        internal OperationResult Perform(bool userRequest, Func<IReviewAssistantService, LoginInfo, OperationResult> operation)
        {
            OperationResult result;
            Exception error;
            try
            {
                result = context.With(operation);
                error = result.IsError ? new OperationResultException(result) : null;
            }
            catch (Exception e)
            {
                error = e;
                result = new OperationResult(OperationResultStatus.CommunicationError, e.Message);
            }
            if (error != null && Error != null)
                Error(this, ParamEventArgs.From(new StorageError(error, !userRequest)));
            return result;
        }

        private void Load(ReviewAssistantData data)
        {
            HierarchyData hierarchy = data.HierarchyData ?? new HierarchyData();
            ReviewsData reviews = data.ReviewsData ?? new ReviewsData();
            CommentsData comments = data.CommentsData ?? new CommentsData();

            Users.Load(hierarchy.Users ?? new User[0]);
            CurrentUser = Users.GetItemById(hierarchy.CurrentUserGuid);
            Projects.Load((hierarchy.Projects ?? new ProjectInfo[0]).Select(LinkProject));
            Reviews.Load((reviews.Reviews ?? new ReviewInfo[0]).Select(ReviewsSynchronizer.FromReviewInfo));
            Comments.Load(comments.Comments ?? new Comment[0]);
            Replies.Load(comments.Replies ?? new Reply[0]);

            CommentPositions positions = storageSynchronizer.Positions;
            positions.Clear();
            foreach (CommentPosition position in comments.Positions ?? new CommentPosition[0])
            {
                position.Context = this;
                List<CommentPosition> list;
                if (!positions.TryGetValue(position.CommentId, out list))
                    positions.Add(position.CommentId, list = new List<CommentPosition>());
                list.Add(position);
            }

            ProjectFilter projectFilter = ReviewAssistantOptions.Instance.FilterOptions.ProjectFilter;
            if (projectFilter.FilterType == ProjectFilterType.Specified)
                SetCurrentProject(Projects.GetItemById(projectFilter.ProjectId));
            else if (currentProject != null)
                SetCurrentProject(Projects.GetItemById(currentProject.Id));
            IsEmpty = CurrentUser == null;
            if (projectsLoaded != null)
                projectsLoaded(this, EventArgs.Empty);
        }

        /// <summary>
        /// The filters decide what is loaded, so a change of them outside the loading of the
        /// options file loads the data again.
        /// </summary>
        private void FilterOptionsChanged(object sender, EventArgs e)
        {
            if (!ReviewAssistantOptions.Instance.IsLoading)
                GetData(true);
        }

        private static Project LinkProject(ProjectInfo projectInfo)
        {
            Project project = projectInfo.Project;
            foreach (ProjectUser projectUser in projectInfo.Users ?? new ProjectUser[0])
            {
                projectUser.Project = project;
                project.Users.Add(projectUser);
            }
            foreach (Repository repository in projectInfo.Repositories ?? new Repository[0])
            {
                repository.Project = project;
                project.Repositories.Add(repository);
                // The server knows only the default folder; the one chosen on this computer is kept
                // in the options.
                string workingDirectory = ReviewAssistantOptions.Instance.RepositoryOptions.GetWorkingDirectory(repository.Id);
                if (workingDirectory != null)
                    repository.WorkingDirectory = workingDirectory;
            }
            return project;
        }

        #region IStorageContext Members

        IItemsContext<Comment> IStorageContext.Comments
        {
            get { return Comments; }
        }

        IItemsContext<User> IStorageContext.Users
        {
            get { return Users; }
        }

        IItemsContext<Project> IStorageContext.Projects
        {
            get { return Projects; }
        }

        IItemsContext<Reply> IStorageContext.Replies
        {
            get { return Replies; }
        }

        IItemsContext<Review> IStorageContext.Reviews
        {
            get { return Reviews; }
        }

        IItemsContext<Repository> IStorageContext.Repositories
        {
            get { return Projects; }
        }

        #endregion
    }

    /// <summary>
    /// A failed call to the server, as the Error event reports it.
    /// </summary>
    public class StorageError
    {
        public StorageError(Exception exception, bool isSilentMode)
        {
            Exception = exception;
            IsSilentMode = isSilentMode;
        }

        public Exception Exception { get; private set; }

        public bool IsSilentMode { get; private set; }
    }

    /// <summary>
    /// The comments and their confirmed positions as the server holds them.
    /// </summary>
    public class StorageSynchronizer
    {
        private readonly Storage storage;

        internal StorageSynchronizer(Storage storage)
        {
            this.storage = storage;
            Positions = new CommentPositions();
        }

        public CommentPositions Positions { get; private set; }

        public CommentsSynchronizer Comments
        {
            get { return storage.Comments; }
        }
    }

    /// <summary>
    /// The local cache behind the synchronizers.
    /// </summary>
    public class LocalStorage
    {
        private readonly Cache cache = new Cache();

        internal LocalStorage(Storage owner, StoreContext context)
        {
            Owner = owner;
            Context = context;
        }

        internal Storage Owner { get; private set; }

        internal StoreContext Context { get; private set; }

        public Cache GetCache()
        {
            return cache;
        }

        public class Cache
        {
            public Cache()
            {
                Users = new GuidItemCollection<User>();
                Projects = new GuidItemCollection<Project>();
                Reviews = new GuidReviewCollection();
                Comments = new GuidItemCollection<Comment>();
                Replies = new GuidReplyCollection();
            }

            public GuidItemCollection<User> Users { get; private set; }

            public GuidItemCollection<Project> Projects { get; private set; }

            public GuidReviewCollection Reviews { get; private set; }

            public GuidItemCollection<Comment> Comments { get; private set; }

            public GuidReplyCollection Replies { get; private set; }
        }
    }

    /// <summary>
    /// Gives the synchronizers their store and an authenticated call to the server named in the
    /// connection options.
    /// </summary>
    public class StoreContext
    {
        private readonly Storage storage;

        internal StoreContext(Storage storage)
        {
            this.storage = storage;
        }

        internal string ServerUrl
        {
            get { return ReviewAssistantOptions.Instance.ConnectionOptions.ServerUrl; }
        }

        public Storage GetStorage()
        {
            return storage;
        }

        /// <summary>
        /// True when no server is set, so nothing can be sent.
        /// </summary>
        public bool IsLocal()
        {
            return string.IsNullOrEmpty(ServerUrl);
        }

        public OperationResult With(Func<IReviewAssistantService, LoginInfo, OperationResult> operation)
        {
            return With(operation, true);
        }

        internal OperationResult With(Func<IReviewAssistantService, LoginInfo, OperationResult> operation, bool checkUrl)
        {
            ConnectionOptions options = ReviewAssistantOptions.Instance.ConnectionOptions;
            if (IsLocal())
                return new OperationResult(OperationResultStatus.UrlIsNotSet);

            var address = new Uri(BindingHelper.GetContractUrl(options.ServerUrl));
            var timeout = TimeSpan.FromSeconds(options.Timeout > 0 ? options.Timeout : 30);
            var binding = BindingHelper.CreateCompatibleBinding(timeout, timeout, address.Scheme == Uri.UriSchemeHttps);
            var factory = new ChannelFactory<IReviewAssistantService>(binding, new EndpointAddress(address));
            BindingHelper.SetupEndPoint(factory.Endpoint);
            OperationResult result = null;
            try
            {
                IReviewAssistantService service = factory.CreateChannel();
                // The options hold the password encoded, as the connection dialog's password box
                // gives it; with Windows authentication the domain id of the Windows user names the user.
                var loginInfo = options.UseWindowsAuthentication
                    ? new LoginInfo { PrincipalGuid = DomainUtils.GetCurrentUserGuid() }
                    : new LoginInfo { UserName = options.UserName, Password = PasswordEncodeHelper.DecodePassword(options.Password) };
                BindingHelper.PerformServerOperation(address, () => { result = operation(service, loginInfo); });
                ((IClientChannel)service).Close();
            }
            finally
            {
                factory.Abort();
            }
            return result;
        }
    }
}
