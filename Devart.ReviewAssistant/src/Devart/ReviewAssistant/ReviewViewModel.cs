using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.VersionControl;
using System.Linq;
using Devart.ReviewAssistant.View;

namespace Devart.ReviewAssistant
{
    public class ReviewViewModel : StorageEntityViewModel<Review>
    {
        /// <summary>
        /// The property of the review list's entries by which the list groups them.
        /// </summary>
        public const string ProjectPropertyName = "DistinctiveProjectName";

        private readonly WeakReference boardViewModelRef;
        private readonly ReviewParticipantsViewModel participantsViewModel;
        private readonly ReviewWorkItemsViewModel workItemsViewModel;
        private readonly Dictionary<ReviewTransitionType, ICommand> reviewActions;
        private readonly Dictionary<DataFilterType, string> reviewStatusTexts;
        private IList<ReviewRepositoryViewModel> reviewRepositories;
        private ICommand markAsReadCommand;
        private ICommand markAllCommentsAsReadCommand;
        private ICommand markAsUnreadCommand;
        private ICommand copyLinkCommand;
        private ICommand exportCommand;
        private ICommand showReviewListCommand;
        private ICommand joinReviewCommand;
        private string description;
        private bool isRead;
        private bool isSetReviewers;
        private bool isChangingState;
        private bool isReviewTitleSetManually;
        private bool isDescriptionSetManually;
        private List<RevisionGroup> revisionGroups = new List<RevisionGroup>();
        private bool isTextSetting;

        public ReviewViewModel(BoardViewModel boardViewModel, Review review)
            : base(review)
        {
            // Held weakly so this view model does not keep the board alive; every use checks for
            // null.
            boardViewModelRef = new WeakReference(boardViewModel);

            IsExpanded = ExpandedStateStore.GetInstance().GetExpanded(Entity.Id, ReviewViewEntityType.Review);
            Storage.Instance.Projects.Changed.AddHandler(this, Storage_ProjectsChanged);
            Storage.Instance.Users.Changed.AddHandler(this, Storage_UsersChanged);
            ReviewAssistantOptions.Instance.LayoutOptions.Changed.AddHandler(this, delegate
            {
                OnPropertyChanged("ShowReject");
                OnPropertyChanged("ShowClose");
                OnPropertyChanged("ShowAccept");
            });

            reviewActions = new Dictionary<ReviewTransitionType, ICommand>();
            AddReviewAction(ReviewTransitionType.Reopen,
                () => CanReopen);
            AddReviewAction(ReviewTransitionType.ReopenForMe,
                () => CanReopenForMe);
            AddReviewAction(ReviewTransitionType.Accept,
                () => CanAccept);
            AddReviewAction(ReviewTransitionType.Reject,
                () => CanReject);
            AddReviewAction(ReviewTransitionType.Close,
                () => CanClose);

            reviewStatusTexts = new Dictionary<DataFilterType, string>();
            reviewStatusTexts.Add(DataFilterType.MyToReview, Strings.ReviewStatusRequested);
            reviewStatusTexts.Add(DataFilterType.MyToRework, Strings.ReviewStatusReworkNeeded);
            reviewStatusTexts.Add(DataFilterType.MyToSummarize, Strings.ReviewStatusNeedtoClose);
            reviewStatusTexts.Add(DataFilterType.MyCompleted, Strings.ReviewStatusFinishedByMe);
            reviewStatusTexts.Add(DataFilterType.AuthoredByMe, Strings.ReviewStatusAuthoredByMe);
            reviewStatusTexts.Add(DataFilterType.ModeratedByMe, Strings.ReviewStatusModeratedByMe);
            reviewStatusTexts.Add(DataFilterType.ReviewedByMe, Strings.ReviewStatusReviewedByMe);

            participantsViewModel = new ReviewParticipantsViewModel(this);
            workItemsViewModel = new ReviewWorkItemsViewModel(this);

            isRead = true;
            Editable.RowInfo.Changed.AddHandler(this, delegate
            {
                OnPropertyChanged("ModifiedDate");
                OnPropertyChanged("ModifiedDateToolTip");
            });
        }

        #region UI

        public override bool IsCollapsable
        {
            get
            {
                var boardViewModel = boardViewModelRef.Target as BoardViewModel;
                return boardViewModel != null && boardViewModel.LayoutViewModel.Layout != LayoutType.Details;
            }
        }

        public bool IsDescriptionSetManually
        {
            get
            {
                return isDescriptionSetManually;
            }
            set
            {
                isDescriptionSetManually = value;
            }
        }

        public bool IsReviewTitleSetManually
        {
            get
            {
                return isReviewTitleSetManually;
            }
            set
            {
                isReviewTitleSetManually = value;
            }
        }

        public bool IsTextSetting
        {
            get
            {
                return isTextSetting;
            }
            private set
            {
                isTextSetting = value;
            }
        }

        public string ApplyText
        {
            get
            {
                return (IsNew) ? Strings.Create : Strings.ApplyChanges;
            }
        }

        public ReviewParticipantsViewModel Participants
        {
            get
            {
                return participantsViewModel;
            }
        }

        public ReviewWorkItemsViewModel WorkItems
        {
            get
            {
                return workItemsViewModel;
            }
        }

        public LayoutType Layout
        {
            get
            {
                return ReviewAssistantOptions.Instance.LayoutOptions.Layout;
            }
        }

        public string ViewStatus
        {
            get
            {
                IList<ReviewRole> roles;
                ReviewerStatus? reviewStatusRole;
                GetUserReviewRoles(out roles, out reviewStatusRole);
                var reviewFilterType = ReviewFilters.GetReviewFilterType(Editable.Status,
                    roles, reviewStatusRole, false, DataFilterType.MyReviews);

                string reviewStatusText;
                return reviewStatusTexts.TryGetValue(reviewFilterType, out reviewStatusText) ?
                    reviewStatusText : string.Empty;
            }
        }

        public string DistinctiveProjectName
        {
            get
            {
                return CommentParent.GetDistinctiveProjectName(Editable.Project);
            }
        }

        public ICommand AcceptCommand
        {
            get
            {
                return reviewActions[ReviewTransitionType.Accept];
            }
        }

        public ICommand RejectCommand
        {
            get
            {
                return reviewActions[ReviewTransitionType.Reject];
            }
        }

        public ICommand ReopenCommand
        {
            get
            {
                return reviewActions[ReviewTransitionType.Reopen];
            }
        }

        public ICommand ReopenForMeCommand
        {
            get
            {
                return reviewActions[ReviewTransitionType.ReopenForMe];
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return reviewActions[ReviewTransitionType.Close];
            }
        }

        public ICommand AddUnassociatedCommentCommand
        {
            get
            {
                var boardViewModel = boardViewModelRef.Target as BoardViewModel;
                return boardViewModel != null ? boardViewModel.CommentsViewModel.AddUnassociatedCommentCommand : null;
            }
        }

        /// <summary>
        /// Adds the current user as a reviewer and saves right away. If the save fails, the
        /// reviewer is taken out again; the participant view is rebuilt either way.
        /// </summary>
        public ICommand JoinReviewCommand
        {
            get
            {
                if (joinReviewCommand == null)
                    joinReviewCommand = new DelegateCommand(delegate()
                    {
                        Editable.Reviewers.BeginUpdate();
                        try
                        {
                            var newReviewer = new Reviewer()
                            {
                                Id = GuidHelper.NewGuid(),
                                Review = Editable,
                                User = Storage.Instance.CurrentUser,
                            };
                            Editable.Reviewers.Add(newReviewer);
                            if (!Apply(false))
                            {
                                Editable.Reviewers.Remove(newReviewer);
                            }
                        }
                        finally
                        {
                            Editable.Reviewers.EndUpdate();
                        }
                        Participants.Assignees.BuildViewModels();
                        UpdateRoleProperties();
                        OnPropertyChanged("ShowJoinReview");
                    });
                return joinReviewCommand;
            }
        }

        public override bool CanModifyEntity
        {
            get
            {
                return base.CanModifyEntity && AccessHelper.CanModifyReview(Editable.ProjectId);
            }
        }

        public bool CanModifyUserRoles
        {
            get
            {
                return IsNew || ReviewWorkflow.CanModifyUserRoles(GetEditableRolesFiltered(true));
            }
        }

        public bool CanModifyFileItems
        {
            get
            {
                return IsNew || ReviewWorkflow.CanModifyFileItems(GetEditableRoles());
            }
        }

        public bool CanModifyTitle
        {
            get
            {
                return IsNew || ReviewWorkflow.CanModifyTitle(GetEditableRoles());
            }
        }

        public override bool CanRemoveEntity
        {
            get
            {
                return IsNew || (base.CanRemoveEntity && ReviewWorkflow.CanRemoveReview(GetEditableRoles()));
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                // A null and an empty description count as equal, so switching between them raises
                // no change notification.
                if ((description ?? string.Empty) != (value ?? string.Empty))
                {
                    description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        public bool IsRead
        {
            get
            {
                return UnreadTracker.Instance.Reviews.IsRead(Entity.Id);
            }
            set
            {
                if (value)
                {
                    UnreadTracker.Instance.Reviews.MarkAsRead(Entity.Id);
                }
                else
                {
                    UnreadTracker.Instance.Reviews.MarkAsUnread(Entity.Id);
                }
                OnPropertyChanged("IsRead");
            }
        }

        /// <summary>
        /// True only when the review, its comments and every repository's files are all read; this
        /// decides whether the read or unread command is enabled.
        /// </summary>
        public bool NoChanges
        {
            get
            {
                if (!IsRead || UnreadTracker.Instance.GetUnreadCommentCount(new CommentParentId(Editable)) != 0)
                    return false;
                foreach (var r in ReviewRepositories)
                {
                    if (r.UnreadFileCount != 0)
                        return false;
                }
                return true;
            }
        }

        public ICommand MarkAllCommentsAsReadCommand
        {
            get
            {
                if (markAllCommentsAsReadCommand == null)
                    markAllCommentsAsReadCommand = new DelegateCommand(delegate()
                    {
                        UnreadTracker.Instance.BeginUpdate();
                        try
                        {
                            foreach (var c in Storage.Instance.Comments.Items)
                            {
                                if (c.ReviewId != null)
                                {
                                    if (c.ReviewId.Value == Entity.Id)
                                    {
                                        UnreadTracker.Instance.Comments.MarkAsRead(c.Id);
                                    }
                                }
                            }
                        }
                        finally
                        {
                            UnreadTracker.Instance.EndUpdate();
                        }
                    });
                return markAllCommentsAsReadCommand;
            }
        }

        public ICommand MarkAsUnreadCommand
        {
            get
            {
                return markAsUnreadCommand ?? (markAsUnreadCommand = new DelegateCommand(() => NoChanges, delegate
                                                                                                          {
                                                                                                              IsRead = false;
                                                                                                          }));
            }
        }

        public ICommand MarkAsReadCommand
        {
            get
            {
                return markAsReadCommand ?? (markAsReadCommand = new DelegateCommand(() => !NoChanges, delegate
                            {
                                UnreadTracker.Instance.BeginUpdate();
                                try
                                {
                                    if (!IsRead)
                                    {
                                        IsRead = true;
                                    }
                                    foreach (var c in Storage.Instance.Comments.Items)
                                    {
                                        if (c.ReviewId != null)
                                        {
                                            if (c.ReviewId.Value == Entity.Id)
                                            {
                                                UnreadTracker.Instance.Comments.MarkAsRead(c.Id);
                                            }
                                        }
                                    }
                                    foreach (var reviewRepository in ReviewRepositories)
                                    {
                                        reviewRepository.MarkAllFilesAsRead();
                                    }
                                }
                                finally
                                {
                                    UnreadTracker.Instance.EndUpdate();
                                }
                            }));
            }
        }

        public bool HasUnreadComments
        {
            get
            {
                var boardViewModel = boardViewModelRef.Target as BoardViewModel;
                if (boardViewModel != null)
                {
                    foreach (var comment in boardViewModel.CommentsViewModel.Entities)
                    {
                        if (!comment.IsRead)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public ICommand CopyLinkCommand
        {
            get
            {
                return copyLinkCommand ?? (copyLinkCommand = new DelegateCommand(delegate()
                {
                    ClipboardWatcher.SetText(ReviewUriHandler.GetReviewUri(NumericId, Editable.Project.Name));
                }));
            }
        }

        public ICommand ExportCommand
        {
            get
            {
                return exportCommand ?? (exportCommand = new DelegateCommand(delegate()
                {
                    GlobalServiceProvider.GetService<IReportManager>().ExportReview(Editable.Id);
                }));
            }
        }

        public int NumericId
        {
            get { return Editable.NumericId; }
        }

        public string PlainTitle
        {
            get
            {
                return TextHelper.GetPlainText(Editable.Title, true);
            }
        }

        public IList<RepositoryPresentationViewModel> VCRepositories
        {
            get
            {
                if (Editable.Status == ReviewStatus.Accepted)
                    return new List<RepositoryPresentationViewModel>();

                var repositories = new List<RepositoryPresentationViewModel>();
                foreach (var r in Editable.Project.Repositories)
                {
                    if (!r.IsDeleted && r.Info.Type != RepositoryType.None)
                    {
                        var reviewRepository = new RepositoryPresentationViewModel(r, this, false);
                        repositories.Add(reviewRepository);
                    }
                }
                return repositories;
            }
        }

        public IList<RepositoryPresentationViewModel> RepositoriesForAddFiles
        {
            get
            {
                if (Editable.Status == ReviewStatus.Accepted)
                    return new List<RepositoryPresentationViewModel>();

                var repositories = new List<RepositoryPresentationViewModel>();
                foreach (var r in Editable.Project.Repositories)
                {
                    if (!r.IsDeleted)
                    {
                        var addedToReview = ReviewRepositories
                            .FirstOrDefault(t => t.Editable.RepositoryId == r.Id) != null;
                        // An initial review offers every repository not yet added; other reviews
                        // offer only repositories of Unknown type, since version-controlled ones
                        // go through VCRepositories.
                        if (((IsInitial && !addedToReview) || (!IsInitial && r.Info.Type == RepositoryType.None)))
                        {
                            var reviewRepository = new RepositoryPresentationViewModel(r, this, true);
                            repositories.Add(reviewRepository);
                        }
                    }
                }
                return repositories;
            }
        }

        public string RepositoryNames
        {
            get
            {
                string names = string.Empty;
                foreach (var repositoryView in ReviewRepositories)
                {
                    if (!string.IsNullOrEmpty(names))
                    {
                        names += Environment.NewLine;
                    }
                    names += repositoryView.Editable.Repository.Description + repositoryView.UnreadFileCountText;
                }
                return names;
            }
        }

        public string ModifiedDate
        {
            get
            {
                return DateTimeFormatter.GetTimeText(Editable.RowInfo.Modified);
            }
        }

        public string CreatedDate
        {
            get
            {
                return DateTimeFormatter.GetTimeText(Editable.RowInfo.Created);
            }
        }

        /// <summary>
        /// Cached wrappers are rebuilt when the repository list differs in count or in the object
        /// at any position, so a replaced or reordered list never shows stale view models. A new
        /// read-only wrapper is returned on every call.
        /// </summary>
        public IList<ReviewRepositoryViewModel> ReviewRepositories
        {
            get
            {
                if (reviewRepositories != null)
                {
                    if (Editable.Repositories.Count != reviewRepositories.Count)
                    {
                        reviewRepositories = null;
                    }
                    else
                    {
                        for (int i = 0; i < reviewRepositories.Count; i++)
                        {
                            if (!ReferenceEquals(reviewRepositories[i].Editable, Editable.Repositories[i]))
                            {
                                reviewRepositories = null;
                                break;
                            }
                        }
                    }
                }
                if (reviewRepositories == null)
                {
                    reviewRepositories = new List<ReviewRepositoryViewModel>();
                    bool canModifyFileItems = CanModifyFileItems;
                    // Edit rights and the reviewer role are read once per rebuild and passed to
                    // each wrapper; they are not refreshed until the cache is rebuilt.
                    bool isReviewer = GetEditableRoles().Contains(ReviewRole.Reviewer);
                    foreach (var reviewRepository in Editable.Repositories)
                    {
                        var reviewRepositoryViewModel = new ReviewRepositoryViewModel(this, reviewRepository, canModifyFileItems, isReviewer);
                        // Removal is matched by Id against the edited list, because the object in
                        // the event may not be the same instance as the one held there.
                        reviewRepositoryViewModel.Removed += delegate(object sender, ParamEventArgs<ReviewRepository> eventArgs)
                        {
                            if (eventArgs.Param == null)
                                return;
                            ReviewRepository removedReviewRepository = null;
                            foreach (var r in Editable.Repositories)
                            {
                                if (eventArgs.Param.Id == r.Id)
                                {
                                    removedReviewRepository = r;
                                    break;
                                }
                            }
                            if (removedReviewRepository != null)
                            {
                                Editable.Repositories.Remove(removedReviewRepository);
                                IsDirty = true;
                            }
                            OnPropertyChanged("ReviewRepositories");
                        };
                        // Any change to a repository row marks the whole review dirty.
                        reviewRepository.Changed.AddHandler(this, Editable_Changed);
                        reviewRepositories.Add(reviewRepositoryViewModel);
                    }
                }
                return new ReadOnlyCollection<ReviewRepositoryViewModel>(reviewRepositories);
            }
        }

        public bool ShowAccept
        {
            get
            {
                return GetReviewTransitionAllowed(ReviewTransitionType.Accept, true);
            }
        }

        public bool ShowClose
        {
            get
            {
                return CanClose && !IsNew;
            }
        }

        public bool ShowReject
        {
            get
            {
                return GetReviewTransitionAllowed(ReviewTransitionType.Reject, true);
            }
        }

        /// <summary>
        /// Reopen is hidden when Close and Reject are both shown, or when ReopenForMe is shown and
        /// there is only one reviewer, since both buttons would do the same thing.
        /// </summary>
        public bool ShowReopen
        {
            get
            {
                if (!CanReopen || (ShowClose && ShowReject) ||
                    (ShowReopenForMe && Editable.Reviewers.Count == 1))
                    return false;
                return true;
            }
        }

        public bool ShowReopenForMe
        {
            get
            {
                return CanReopenForMe && !ShowReject;
            }
        }

        public ICommand ShowReviewListCommand
        {
            get
            {
                if (showReviewListCommand == null)
                {
                    var boardViewModel = boardViewModelRef.Target as BoardViewModel;
                    if (boardViewModel != null)
                        showReviewListCommand = boardViewModel.LayoutViewModel.ShowReviewListCommand;
                }
                return showReviewListCommand;
            }
        }

        public bool ShowAddRevisions
        {
            get
            {
                return !IsInitial && VCRepositories.Count > 0;
            }
        }

        /// <summary>
        /// The initial review is the new review whose id matches the id kept by
        /// AddInitialReviewAction; OnApplied clears that id once it is saved.
        /// </summary>
        public bool IsInitial
        {
            get
            {
                return IsNew && Editable.Id == AddInitialReviewAction.NewInitialReviewId;
            }
        }

        public ReviewStatus Status
        {
            get
            {
                return Editable.Status;
            }
        }

        public string Title
        {
            get
            {
                return Editable.Title;
            }
            set
            {
                // Compares against the title with null replaced by empty, so setting empty on a
                // null title changes nothing, while setting null on an empty title writes null.
                if ((Editable.Title ?? string.Empty) != value)
                {
                    Editable.Title = value;
                }
            }
        }

        public string ModifiedDateToolTip
        {
            get
            {
                return Strings.ModifiedDateToolTip + DateTimeFormatter.GetTimeText(GetModifiedDate());
            }
        }

        public string ModifiedDateText
        {
            get
            {
                var now = DateTimeHelper.Now;
                return DateTimeFormatter.GetPassedTimeText(now - GetModifiedDate());
            }
        }

        public bool SimpleWorkflow
        {
            get
            {
                return Entity != null && Entity.Project != null && Entity.Project.SimpleWorkflow;
            }
        }

        public bool CanClose
        {
            get { return IsActionAllowed(ReviewTransitionType.Close); }
        }

        public bool ShowJoinReview
        {
            get
            {
                var userId = Storage.Instance.CurrentUser.Id;
                if (!IsNew &&
                    !Editable.Reviewers.Any(t => t.UserId == userId) &&
                    !Editable.Assignees.Any(t => t.UserId == userId) &&
                    Editable.ModeratorId != userId)
                {
                    return Editable.Project.Users.Any(t => t.UserId == userId && t.Role != ProjectRole.None);
                }
                return false;
            }
        }

        private bool CanAccept
        {
            get { return IsActionAllowed(ReviewTransitionType.Accept); }
        }

        private bool CanReject
        {
            get { return IsActionAllowed(ReviewTransitionType.Reject); }
        }

        private bool CanReopen
        {
            get { return IsActionAllowed(ReviewTransitionType.Reopen); }
        }

        private bool CanReopenForMe
        {
            get { return IsActionAllowed(ReviewTransitionType.ReopenForMe); }
        }

        #endregion

        #region Methods

        public override bool ContainEntity(Review entity)
        {
            if (entity == null)
                return false;
            return Entity.Id == entity.Id;
        }

        public void UpdateRoleProperties()
        {
            OnPropertyChanged("CanModifyUserRoles");
            OnPropertyChanged("CanModifyFileItems");
            UpdateDependentProperties();
        }

        /// <summary>
        /// Collects every failing rule into Errors rather than stopping at the first. A participant
        /// row still in edit mode counts as missing.
        /// </summary>
        public override bool Validate()
        {
            bool isValid = base.Validate();
            if (string.IsNullOrEmpty(Title))
            {
                Errors.Add(new EntityViewModelError(Strings.ReviewEmptyTitle));
                isValid = false;
            }

            if (Editable.Assignees.Count == 0 || Participants.Assignees.HasParticipantInEditMode)
            {
                Errors.Add(new EntityViewModelError(Strings.ReviewNoAuthor));
                isValid = false;
            }

            if (!Editable.Project.SimpleWorkflow)
            {
                if (Participants.Moderators.Moderators.CurrentPosition < 0)
                {
                    // The missing-moderator error applies to new reviews and to reviews that
                    // already had a moderator, so older reviews without one can still be saved.
                    if (IsNew || Entity.ModeratorId != null)
                    {
                        Errors.Add(new EntityViewModelError(Strings.ReviewNoModerator));
                        isValid = false;
                    }
                }
            }

            if (!Editable.Project.AllowReviewWithoutReviewers)
            {
                if (Editable.Reviewers.Count == 0)
                {
                    Errors.Add(new EntityViewModelError(Strings.ReviewNoReviewers));
                    isValid = false;
                }
            }

            // An empty reviewer row is reported only once; the edit-mode check is skipped after
            // that to avoid a second identical error.
            bool haveEmptyReviewer = false;
            foreach (var reviewer in Editable.Reviewers)
            {
                if (reviewer.User == null)
                {
                    Errors.Add(new EntityViewModelError(Strings.ReviewNoReviewer));
                    haveEmptyReviewer = true;
                    isValid = false;
                    break;
                }
            }
            if (!haveEmptyReviewer)
            {
                if (Participants.Reviewers.HasParticipantInEditMode)
                {
                    Errors.Add(new EntityViewModelError(Strings.ReviewNoReviewer));
                    isValid = false;
                }
            }
            if (Participants.Watchers.HasParticipantInEditMode)
            {
                Errors.Add(new EntityViewModelError(Strings.ReviewNoWatcher));
                isValid = false;
            }
            return isValid;
        }

        internal ReviewRepositoryViewModel FindRepositoryViewModel(Guid repositoryId)
        {
            foreach (var r in ReviewRepositories)
            {
                if (r.Editable.RepositoryId == repositoryId)
                {
                    return r;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a repository to the edited review with one empty first edition, numbered 1, then
        /// rebuilds the wrappers and returns the new one. The exception can only be raised if the
        /// rebuild does not produce a wrapper for the id just added.
        /// </summary>
        internal ReviewRepositoryViewModel AddRepositoryViewModel(Guid repositoryId, bool allowFileAdd)
        {
            var reviewRepository = new ReviewRepository
            {
                Id = GuidHelper.NewGuid(),
                Review = Entity,
                RowInfo = RowInfo.Now,
            };
            reviewRepository.RepositoryId = repositoryId;
            reviewRepository.Editions.Add(
                new ReviewEdition
                    {
                        EditionNo = 1,
                        Id = GuidHelper.NewGuid(),
                        ReviewRepository = reviewRepository,
                        Revisions = new RevisionSet(string.Empty),
                        RowInfo = RowInfo.Now,
                    });
            Editable.Repositories.Add(reviewRepository);
            ResetReviewRepositories();
            var viewModel = FindRepositoryViewModel(repositoryId);
            if (viewModel == null) throw new InvalidOperationException("Selected repository was not found");
            reviewRepository.AllowFileAdd = allowFileAdd;
            return viewModel;
        }

        internal void RemoveRepositories(IEnumerable<ReviewRepository> reviewRepositories)
        {
            foreach (var e in reviewRepositories)
            {
                Editable.Repositories.Remove(e);
            }
            ResetReviewRepositories();
        }

        /// <summary>
        /// Opens file or revision selection for a repository. A repository added only for this call
        /// is removed again when the selection made no change, so cancelling leaves nothing behind.
        /// </summary>
        internal void UpdateRepositoryAccess(Guid repositoryId, bool isFileAddAllowed)
        {
            var reviewRepository = FindRepositoryViewModel(repositoryId);
            bool isNewReviewRepository = reviewRepository == null;
            if (isNewReviewRepository)
            {
                reviewRepository = AddRepositoryViewModel(repositoryId, isFileAddAllowed);
            }

            bool valueChanged;
            if (isFileAddAllowed)
            {
                valueChanged = reviewRepository.AddFiles(true);
                if (valueChanged)
                {
                    OnPropertyChanged("ReviewRepositories");
                }
            }
            else
            {
                valueChanged = reviewRepository.ChooseRevisions(true);
            }
            if (isNewReviewRepository && !valueChanged)
            {
                RemoveRepositories(new[] { reviewRepository.Editable });
            }
        }

        internal IList<ReviewRole> GetEditableRoles()
        {
            return GetEditableRolesFiltered(false);
        }

        /// <summary>
        /// Roles of the current user in the edited copy. When setIncludesCreation is true,
        /// CreatingReview is taken from the stored entity instead, so an edit in progress cannot
        /// add or drop that role.
        /// </summary>
        internal IList<ReviewRole> GetEditableRolesFiltered(bool setIncludesCreation)
        {
            IList<ReviewRole> roles;
            ReviewerStatus? status;
            AccessHelper.GetReviewRoles(Editable, out roles, out status);
            if (setIncludesCreation)
            {
                roles.Remove(ReviewRole.Creator);
                IList<ReviewRole> editedEntityRoles;
                AccessHelper.GetReviewRoles(Entity, out editedEntityRoles, out status);
                if (editedEntityRoles.Contains(ReviewRole.Creator))
                    roles.Add(ReviewRole.Creator);
            }
            return roles;
        }

        /// <summary>
        /// Fills title, description and authors of a new review from revisions chosen in one
        /// repository. isSetReviewers is set even for existing reviews, which makes the next save
        /// go through the restart check in ApplyEntity; nothing else happens for those reviews.
        /// </summary>
        internal void ImportRevisions(Guid repositoryId, IList<VCRevision> revisions)
        {
            var repoId = repositoryId;
            this.isSetReviewers = true;
            if (!IsNew)
                return;
            // One group per repository. Importing a repository again replaces its earlier group
            // rather than adding to it, so revisions picked earlier are forgotten.
            var groupIndex = this.revisionGroups.FindIndex(revisionGroup => revisionGroup.GetRepositoryId() == repoId);
            var importedGroup = new RevisionGroup(repoId);
            if (groupIndex >= 0)
                this.revisionGroups[groupIndex] = importedGroup;
            else
                this.revisionGroups.Add(importedGroup);

            foreach (var r in revisions)
            {
                var author = r.Author;
                if (!string.IsNullOrEmpty(author) && !importedGroup.GetAuthors().Contains(author))
                    importedGroup.GetAuthors().Add(author);

                // Shelvesets without a description fall back to their display id, so they still
                // give a title line.
                var description = (r.Description ?? string.Empty).Trim();
                if (string.IsNullOrEmpty(description) && VCShelveset.Parse(r.Id) != null)
                {
                    description = r.DisplayId;
                }

                if (!string.IsNullOrWhiteSpace(description) && !importedGroup.GetDescriptions().Contains(description))
                    importedGroup.GetDescriptions().Add(description);
            }

            List<string> descriptions = new List<string>();
            List<string> userNames;
            {
                userNames = new List<string>();
                foreach (var revisionGroup in this.revisionGroups)
                {
                    descriptions.AddRange(revisionGroup.GetDescriptions());
                    userNames.AddRange(revisionGroup.GetAuthors());
                }

                // Descriptions and authors are merged over all repositories without duplicates,
                // keeping first-seen order; the first description becomes the title. For example,
                // descriptions "A","B","A" give title "A" and description "B".
                descriptions = descriptions.Distinct().ToList();
                userNames = userNames.Distinct().ToList();
                if (descriptions.Count > 0)
                {
                    try
                    {
                        // IsTextSetting is true while title and description are written here, so
                        // listeners can tell these writes apart from user edits; finally resets it
                        // even if a setter throws.
                        IsTextSetting = true;
                        // A title or description the user typed is kept. When the title is kept,
                        // the first description is not removed and goes into the description
                        // instead.
                        if (!isReviewTitleSetManually)
                        {
                            Title = descriptions[0];
                            descriptions.RemoveAt(0);
                            OnPropertyChanged("Title");
                        }
                        if (!isDescriptionSetManually)
                        {
                            Description = string.Join(Environment.NewLine, descriptions.ToArray());
                            OnPropertyChanged("Description");
                        }
                    }
                     finally
                    {
                        IsTextSetting = false;
                    }
                }
                {
                    // Authors are replaced only when at least one revision author name matches a
                    // project user; with no match the existing authors stay.
                    var users = UserHelper.GuessUsers(Editable.Project, userNames, false);
                    if (users.Count > 0)
                    {
                        var assignees = Editable.Assignees;
                        assignees.BeginUpdate();
                        try
                        {
                            assignees.Clear();
                            foreach (var user in users)
                            {
                                var assignee = new ReviewAssignee
                                {
                                    Id = GuidHelper.NewGuid(),
                                    Review = Editable,
                                    User = user,
                                };
                                assignees.Add(assignee);
                            }
                            // BuildViewModels and UpdateRoleProperties run inside BeginUpdate,
                            // before EndUpdate.
                            Participants.Assignees.BuildViewModels();
                            UpdateRoleProperties();
                        }
                        finally
                        {
                            assignees.EndUpdate();
                        }
                    }
                }
            }
        }

        protected override void OnEditableReplaced(ParamEventArgs<Review, Review> eventArgs)
        {
            ResetReviewRepositories();
            base.OnEditableReplaced(eventArgs);

        }

        /// <summary>
        /// isRead is set to true in the constructor and never changed in the code shown, so every
        /// expand or collapse marks the review as read before the state is stored.
        /// </summary>
        protected override void OnIsExpandedChanged()
        {
            if (isRead)
            {
                IsRead = true;
            }
            ExpandedStateStore.GetInstance().SetExpanded(Entity.Id, ReviewViewEntityType.Review, IsExpanded);
        }

        protected override bool CancelEntity()
        {
            isSetReviewers = false;
            Participants.Moderators.Cancel();
            return base.CancelEntity();
        }

        /// <summary>
        /// Saves the edited review. When reviewers were changed on an existing review that some
        /// reviewer has already acted on, a Reopen transition runs instead of a plain commit. The
        /// save is reported as cancelled if the review is still Reworking (Rejected) afterwards, and as Ok
        /// otherwise, because the transition's own Apply has already committed it.
        /// </summary>
        protected override OperationResult ApplyEntity()
        {
            // isChangingState keeps the Reopen path from running again when PerformTransition
            // itself calls Apply.
            if (this.isSetReviewers && !isChangingState && !IsNew)
            {
                if (Entity.Reviewers.Any(reviewer => reviewer.Status != ReviewerStatus.Waiting))
                {
                    PerformTransition(ReviewTransitionType.Reopen);
                    if (Status == ReviewStatus.Rejected)
                    {
                        return new OperationResult(OperationResultStatus.SilentError);
                    }
                    else
                    {
                        this.isSetReviewers = false;
                        return OperationResult.Ok;
                    }
                }
            }

            // Watchers who also hold another role are removed before commit, so no user is saved
            // as both watcher and participant.
            BeforeSaveChanges();
            var result = ChangeContext.CommitItem(Editable);
            if (!result.IsOk)
            {
                return result;
            }
            this.isSetReviewers = false;
            // For a new review, a non-blank description is stored as a closed comment tied to the
            // review, carrying the review's author, project and row info.
            if (IsNew)
            {
                if (!string.IsNullOrWhiteSpace(Description))
                {
                    var commentEntity = new Comment
                    {
                        Id = GuidHelper.NewGuid(),
                        Text = Description,
                        Status = CommentStatus.Closed,
                        AuthorId = Editable.AuthorId,
                        ProjectId = Editable.ProjectId,
                        ReviewId = Editable.Id,
                        RowInfo = Editable.RowInfo,
                    };
                    Storage.Instance.Comments.CommitItem(commentEntity);
                }
                var dataFilterType = ReviewAssistantOptions.Instance.FilterOptions.FilterType;
                // If the active list filter would hide the new review while the Standard filter
                // would show it, the filter switches to Standard so the new review stays visible.
                if (dataFilterType != DataFilterType.MyReviews && dataFilterType != DataFilterType.AllReviews)
                {
                    IList<ReviewRole> roles;
                    ReviewerStatus? reviewerStatus;
                    GetUserReviewRoles(out roles, out reviewerStatus);

                    if (!ReviewFilters.IsReviewMatched(dataFilterType, ReviewStatus.Pending, roles, reviewerStatus)
                        && ReviewFilters.IsReviewMatched(DataFilterType.MyReviews, ReviewStatus.Pending, roles, reviewerStatus))
                    {
                        ReviewAssistantOptions.Instance.FilterOptions.FilterType = DataFilterType.MyReviews;
                    }
                }
            }

            // The review cache is refreshed only when the current user is one of the authors.
            var assignee = Editable.Assignees.FirstOrDefault(t => t.UserId == Storage.Instance.CurrentUser.Id);
            if (assignee != null)
                ReviewCache.Update(Editable);

            return result;
        }

        private void BeforeSaveChanges()
        {
            Editable.Watchers.BeginUpdate();
            try
            {
                foreach (var reviewer in Editable.Reviewers)
                {
                    var watcher = Editable.Watchers.FirstOrDefault(t => t.UserId == reviewer.UserId);
                    if (watcher != null)
                        Editable.Watchers.Remove(watcher);
                }
                foreach (var assignee in Editable.Assignees)
                {
                    var watcher = Editable.Watchers.FirstOrDefault(t => t.UserId == assignee.UserId);
                    if (watcher != null)
                        Editable.Watchers.Remove(watcher);
                }
                if (Editable.ModeratorId != null)
                {
                    var watcher = Editable.Watchers.FirstOrDefault(t => t.UserId == Editable.ModeratorId);
                    if (watcher != null)
                        Editable.Watchers.Remove(watcher);
                }
            }
            finally
            {
                Editable.Watchers.EndUpdate();
            }
        }

        /// <summary>
        /// The layout options and RowInfo handlers added in the constructor are not removed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Storage.Instance.Projects.Changed.RemoveHandler(this, Storage_ProjectsChanged);
            Storage.Instance.Users.Changed.RemoveHandler(this, Storage_UsersChanged);
            base.Dispose(disposing);
        }

        protected override ItemsChangeContext<Review> GetChangeContext(StorageChangeContext storageChangeContext)
        {
            return storageChangeContext.Reviews;
        }

        protected override StorageChangeContext GetParentChangeContext()
        {
            return ChangeContexts.Reviews.StorageContext;
        }

        /// <summary>
        /// Cancelling asks for confirmation only when the edited copy differs from the stored
        /// entity.
        /// </summary>
        protected override bool OnCanceling()
        {
            return base.OnCanceling() &&
                (Editable.MemberwiseEquals(Entity) || MessageWindow.ShowPromptYesNo(Strings.CancelChangesQuestion));
        }

        protected override void OnCanceled()
        {
            ResetReviewRepositories();
            base.OnCanceled();
        }

        protected override bool OnRemoving()
        {
            if (!base.OnRemoving())
                return false;
            return IsNew || MessageWindow.ShowPromptYesNo(Strings.ReviewRemoveWarning);
        }

        /// <summary>
        /// Comments of the removed review are deleted after the base removal has finished.
        /// </summary>
        protected override void OnRemoved()
        {
            base.OnRemoved();
            Storage.Instance.Comments.RemoveCommentsAssociatedWithReview(Editable.Id);
        }

        /// <summary>
        /// When the initial review is saved, the initial review id is cleared so later new reviews
        /// are not treated as initial.
        /// </summary>
        protected override void OnApplied()
        {
            if (AddInitialReviewAction.NewInitialReviewId != null &&
                Editable.Id == AddInitialReviewAction.NewInitialReviewId.Value)
            {
                AddInitialReviewAction.NewInitialReviewId = null;
            }
            Participants.Reviewers.SaveRecentUsers();
            Participants.Watchers.SaveRecentUsers();
            OnPropertyChanged("ModifiedDate");
            OnPropertyChanged("ModifiedDateToolTip");
            var boardViewModel = boardViewModelRef.Target as BoardViewModel;
            if (boardViewModel != null)
            {
                foreach (var commentView in boardViewModel.CommentsViewModel.Entities)
                {
                    commentView.RaiseAllStatusProperties();
                }
            }
        }

        private bool CompareText(string a, string b)
        {
            a = (a ?? string.Empty).Trim();
            b = (b ?? string.Empty).Trim();
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private DateTime GetModifiedDate()
        {
            return Editable.RowInfo.Modified;
        }

        /// <summary>
        /// Asks for confirmation only when some other reviewer has not approved yet; with none it
        /// returns true without a prompt.
        /// </summary>
        private bool AskShowChangesToWitnesses()
        {
            bool showChanges = false;
            bool result = true;
            foreach (var reviewer in Editable.Reviewers)
            {
                if (reviewer.UserId != Storage.Instance.CurrentUser.Id &&
                    reviewer.Status != ReviewerStatus.Accepted)
                {
                    showChanges = true;
                    break;
                }
            }
            if (showChanges)
            {
                var messageBoxResult = MessageWindow.Show(Strings.ReviewShowChangesQueryText,
                    MessageIconType.Info, MessageBoxButton.OKCancel);
                result = messageBoxResult == MessageBoxResult.OK;
            }
            return result;
        }

        /// <summary>
        /// Runs one workflow step on the edited copy. Reviewer statuses are snapshotted first so
        /// the step can be skipped when nothing actually changed; isChangingState stays set for the
        /// whole step so ApplyEntity does not treat the save as a reviewer edit and restart the
        /// review.
        /// </summary>
        private void PerformTransition(ReviewTransitionType transitionType)
        {
            var currentUserId = Storage.Instance.CurrentUser.Id;
            ReviewerStatus? nextReviewerStatus;

            var reviewTransition = ReviewWorkflow.GetTransition(transitionType);
            var toStatus = reviewTransition.StatusTo;
            nextReviewerStatus = reviewTransition.ReviewerStatusTo;
            var isForcedTransition = reviewTransition.ForcedTransition;

            isChangingState = true;
            try
            {
                // Pairs each reviewer with the status it had before this step; the comparison
                // further down uses these pairs to decide whether anything needs saving.
                var editableReviewTuples = Editable.Reviewers.ToList()
                    .ConvertAll(a => Tuple.Create(a, a.Status));
                var editableReviewer = Editable.Reviewers
                    .FirstOrDefault(t => t.UserId == currentUserId);
                if (nextReviewerStatus != null)
                {
                    // A forced transition sets every reviewer to the new status; otherwise only
                    // the current user's reviewer row changes, and a user who is not a reviewer
                    // changes no reviewer status at all.
                    if (isForcedTransition)
                        editableReviewTuples.ForEach(tuple => tuple.Item1.Status = nextReviewerStatus.Value);
                    else if (editableReviewer != null)
                        editableReviewer.Status = nextReviewerStatus.Value;
                }
                // ReopenForMe always moves the review status itself, even though it is not treated
                // as forced below.
                if (reviewTransition.TransitionType == ReviewTransitionType.ReopenForMe && Editable.Status != toStatus)
                {
                    Editable.Status = toStatus;
                }
                if (Editable.Status != toStatus)
                {
                    // Forcing a review that is in rework back to Under Review asks the current author to
                    // confirm first when active defect comments exist; cancelling leaves the step
                    // unfinished without saving.
                    if (toStatus == ReviewStatus.Pending && isForcedTransition)
                    {
                        if (Editable.Status == ReviewStatus.Rejected)
                        {
                            if (!AnyAssigneeDefectCommentIsActive())
                                return;
                        }
                    }

                    if (toStatus == ReviewStatus.Accepted)
                    {
                        // A moderator who is also a reviewer is counted as approving when the
                        // review is approved.
                        if (Editable.ModeratorId == currentUserId)
                        {
                            if (editableReviewer != null)
                            {
                                editableReviewer.Status = ReviewerStatus.Accepted;
                            }
                        }
                        // Cancelling the prompt about other reviewers stops the transition;
                        // reviewer statuses already changed above stay on the edited copy and are
                        // not saved.
                        if (!AskShowChangesToWitnesses())
                            return;
                    }

                    // In the simple workflow, once every reviewer has approved, a move to
                    // Reworking (Rejected) may become closing instead. With no active comments it always
                    // closes; with active comments the user picks, where No means close and Cancel
                    // or dismissing the dialog aborts.
                    if (toStatus == ReviewStatus.Rejected && SimpleWorkflow &&
                        Participants.Reviewers.Participants.All(a => a.StatusValue == ReviewerStatus.Accepted))
                    {

                        var anyCommentsNeedRework = Storage.Instance.Comments.Items
                            .Any(comment => !comment.IsDeleted && comment.ReviewId == Editable.Id &&
                                comment.Status == CommentStatus.Open);

                        bool closeDialog = false;
                        if (anyCommentsNeedRework)
                        {
                            var r = MessageWindow.Show(Strings.ReviewViewModelCloseOrAccept, MessageIconType.Question,
                                string.Empty, MessageBoxButton.YesNoCancel, 0);
                            if (r == MessageBoxResult.Cancel || r == MessageBoxResult.None)
                            {
                                return;
                            }
                            closeDialog = r == MessageBoxResult.No;
                        }
                        else
                        {
                            closeDialog = true;
                        }

                        if (closeDialog)
                        {
                            toStatus = ReviewStatus.Accepted;
                            isForcedTransition = true;
                        }
                    }
                }

                // A non-forced step that changed no reviewer status has nothing to save and
                // returns here before Apply is called.
                if (isForcedTransition && Editable.Status != toStatus)
                {
                    Editable.Status = toStatus;
                }
                else
                {
                    if (editableReviewTuples.All(tuple => tuple.Item1.Status == tuple.Item2))
                        return;
                }

                UpdateDependentProperties();
                // On failure the review status goes back to the stored entity's value so the view
                // does not show a state that was never saved. Reviewer statuses are not rolled
                // back here.
                var applyResult = Apply(false);
                if (applyResult)
                {
                    // Edition ranges are reset only after a successful save.
                    foreach (var reviewRepository in ReviewRepositories)
                    {
                        reviewRepository.ResetEditionRange();
                    }
                }
                else
                {
                    Editable.Status = Entity.Status;
                    UpdateDependentProperties();
                }
            }
            finally
            {
                isChangingState = false;
            }
        }

        private bool AnyAssigneeDefectCommentIsActive()
        {
            var boardViewModel = boardViewModelRef.Target as BoardViewModel;
            var userId = Storage.Instance.CurrentUser.Id;
            if (Editable.Assignees.Any(t => t.UserId == userId) && boardViewModel != null)
            {
                foreach (var commentView in boardViewModel.CommentsViewModel.Entities)
                {
                    if (commentView.Editable.HasDefect && commentView.Editable.Status == CommentStatus.Open)
                    {
                        var r = MessageWindow.Show(Strings.ReviewDefectWillBeFixed,
                            MessageIconType.Info, MessageBoxButton.OKCancel);
                        return r == MessageBoxResult.OK;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// isActionAllowed decides whether the command can execute; the Show properties only
        /// decide whether its button is visible.
        /// </summary>
        private void AddReviewAction(ReviewTransitionType reviewActionType, Func<bool> isActionAllowed)
        {
            reviewActions[reviewActionType] = new DelegateCommand(() => isActionAllowed(), () => PerformTransition(reviewActionType));
        }

        private bool IsActionAllowed(ReviewTransitionType actionType)
        {
            return GetReviewTransitionAllowed(actionType, false);
        }

        /// <summary>
        /// checkMyReviewer hides Accept and Reject buttons from a user who has already approved or
        /// abstained, while the same command stays executable.
        /// </summary>
        private bool GetReviewTransitionAllowed(ReviewTransitionType actionType, bool checkMyReviewer)
        {
            if (!CanModifyEntity)
                return false;

            ReviewerStatus? userReviewStatus;
            if (!CanPerformTransition(actionType, out userReviewStatus))
                return false;
            if (checkMyReviewer)
            {
                if (userReviewStatus == ReviewerStatus.Accepted || userReviewStatus == ReviewerStatus.Rejected)
                    return false;
            }
            return true;
        }

        private bool CanPerformTransition(ReviewTransitionType actionType, out ReviewerStatus? userReviewStatus)
        {
            IList<ReviewRole> userRoles;
            GetUserReviewRoles(out userRoles, out userReviewStatus);
            // In the simple workflow a reviewer may close a review with defects even when the
            // workflow table would not allow it.
            if (SimpleWorkflow && actionType == ReviewTransitionType.Close && Status == ReviewStatus.Rejected && userRoles.Contains(ReviewRole.Reviewer))
            {
                return true;
            }
            return ReviewWorkflow.CanDoTransition(actionType, userRoles, Status, userReviewStatus, userReviewStatus);
        }

        private void GetUserReviewRoles(out IList<ReviewRole> roles, out ReviewerStatus? reviewStatus)
        {
            AccessHelper.GetReviewRoles(Editable, out roles, out reviewStatus);
        }

        /// <summary>
        /// Only a change to this review's own project rebuilds the participant lists.
        /// </summary>
        private void Storage_ProjectsChanged(object sender, ItemChangesEventArgs<Project> e)
        {
            foreach (var change in e.Changes)
            {
                if (change.Item != null && change.Item.Id == Editable.ProjectId)
                {
                    Participants.Assignees.BuildViewModels();
                    Participants.Reviewers.BuildViewModels();
                    Participants.Moderators.BuildViewModels();
                    UpdateAllProperties();
                    break;
                }
            }
        }

        private void ResetReviewRepositories()
        {
            reviewRepositories = null;
            OnPropertyChanged("ReviewRepositories");
        }

        private void Editable_Changed(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// True when both reviews have the same reviewer user ids. Each id in the second review is
        /// removed once it is found, so repeated ids there make the result false.
        /// </summary>
        private bool CompareReviewers(Review review1, Review review2)
        {
            var reviewerIds = new HashSet<Guid>();
            foreach (var reviewer in review1.Reviewers)
            {
                reviewerIds.Add(reviewer.UserId);
            }
            foreach (var reviewer in review2.Reviewers)
            {
                if (!reviewerIds.Contains(reviewer.UserId))
                    return false;
                reviewerIds.Remove(reviewer.UserId);
            }
            return reviewerIds.Count == 0;
        }

        private void UpdateDependentProperties()
        {
            OnPropertyChanged("ShowReject");
            OnPropertyChanged("ShowReopen");
            OnPropertyChanged("ShowReopenForMe");
            OnPropertyChanged("ShowAccept");
            OnPropertyChanged("ShowClose");
            OnPropertyChanged("ShowAddRevisions");
            OnPropertyChanged("CanModifyTitle");
            OnPropertyChanged("ViewStatus");
            OnPropertyChanged("ShowJoinReview");
        }

        private void Storage_UsersChanged(object sender, ItemChangesEventArgs<User> e)
        {
            Participants.Assignees.BuildViewModels();
            Participants.Reviewers.BuildViewModels();
            UpdateAllProperties();
        }

        #endregion

        private sealed class RevisionGroup
        {
            private Guid repositoryId;
            private List<string> descriptions;
            private List<string> authors;

            public RevisionGroup(Guid repositoryId)
            {
                SetRepositoryId(repositoryId);
                SetDescriptions(new List<string>());
                SetAuthors(new List<string>());
            }

            public Guid GetRepositoryId()
            {
                return repositoryId;
            }

            private void SetRepositoryId(Guid value)
            {
                repositoryId = value;
            }

            public List<string> GetDescriptions()
            {
                return descriptions;
            }

            private void SetDescriptions(List<string> value)
            {
                descriptions = value;
            }

            public List<string> GetAuthors()
            {
                return authors;
            }

            private void SetAuthors(List<string> value)
            {
                authors = value;
            }
        }
    }
}
