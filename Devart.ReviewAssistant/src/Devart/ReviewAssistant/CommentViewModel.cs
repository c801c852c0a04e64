using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.View;

namespace Devart.ReviewAssistant
{
    public class CommentViewModel : StorageEntityViewModel<Comment>, IReviewCommentHost
    {
        #region Changes handlers

        private readonly Dictionary<CommentStatus, ICommand> _commands;
        private readonly Dictionary<CommentStatus, Func<bool>> _canExecuters;
        // ReSharper disable once FieldCanBeMadeReadOnly.Local
        private readonly bool _canAddReplies;

        #endregion

        private bool _isLoaded;
        private ICommand _openRevisionCommand;
        private ICommand _markAsReadCommand;
        private ICommand _copyLinkCommand;
        private ICommand _markAsUnreadCommand;
        private ICommand _editCommand;
        private bool _isEditMode;
        private string _revision;
        private CollectionView _assignees;
        private List<ReplyViewModel> _replies;
        private ICommand _addReplyCommand;
        private ICommand _navigateToEditorCommand;
        private ICommand _openEndRevision;
        private ICommand _openWorkingCopyCommand;
        private ReplyViewModel _currentReply;
        private ICommand _openCompareCommand;

        public CommentViewModel(Comment comment, bool showReplies)
            : base(comment)
        {
            _canAddReplies = showReplies;

            // The setter's side effects run before _isLoaded is set, so restoring the expanded
            // state here neither marks the comment as read nor creates a blank reply. A new
            // comment always opens expanded.
            IsExpanded = IsNew || ExpandedStateStore.GetInstance().GetExpanded(comment.Id, EntityType);
            // The field is assigned directly so that IsInEdit's setter does not expand the comment
            // or set IsDirty during construction.
            _isEditMode = IsNew;
            UnreadTracker.Instance.Changed.AddHandler(this, OnUnreadTrackerChanged);
            Revision = Entity.Revision;

            _commands = new Dictionary<CommentStatus, ICommand>();
            _canExecuters = new Dictionary<CommentStatus, Func<bool>>();
            AddStatusCommand(CommentStatus.Open, () => CanReopen);
            AddStatusCommand(CommentStatus.Fixed, () => CanFinish);
            AddStatusCommand(CommentStatus.Closed, () => CanClose);
            // This must stay last. OnIsExpandedChanged reads this flag to skip mark-as-read and
            // auto-reply work while the constructor is still running.
            _isLoaded = true;
        }

        #region Properties

        public string Revision
        {
            get { return _revision; }
            set { _revision = value; }
        }

        public override bool CanModifyEntity
        {
            get
            {
                return base.CanModifyEntity && AccessHelper.CanModifyComment(Editable.ProjectId) &&
                    CommentWorkflow.CanModifyComment(GetCommentRoles());
            }
        }

        public override bool CanRemoveEntity
        {
            get
            {
                return base.CanRemoveEntity && CommentWorkflow.CanRemoveComment(GetCommentRoles());
            }
        }

        static readonly private ReviewViewEntityType EntityType = ReviewViewEntityType.Comment;

        public override bool CanCancelEntity
        {
            get { return base.CanCancelEntity || IsInEdit; }
        }

        public bool CanNavigateToEditor
        {
            get
            {
                var filePath = Storage.Instance.Positions.GetFilePathByComment(Editable.Id);
                return !String.IsNullOrEmpty(filePath);
            }
        }

        public bool CanPerformReviewOperation
        {
            get
            {
                // Review operations need both a file position and a versioned repository.
                return CanNavigateToEditor && Editable.Repository != null && Editable.Repository.Info.Type != RepositoryType.None;
            }
        }

        #region Complex properties

        public string Text
        {
            get { return Editable.Text; }
            set
            {
                Editable.Text = value;
                OnPropertyChanged("Text");
            }
        }

        public string ReplyCountText
        {
            get
            {
                var count = ChangeContexts.Replies.GetCommittedRepliesCount(Entity.Id);
                if (count < 1)
                    return string.Empty;

                return count == 1 ? Strings.OneReplyFilterName : string.Format(CultureInfo.CurrentCulture, Strings.RepliesFilterNameFormat, count);
            }
        }

        public string Header
        {
            get { return TextHelper.GetPlainText(Entity.Text, true); }
        }

        public string FileName
        {
            get { return Storage.Instance.Positions.GetFilePathByComment(Editable.Id); }
        }

        public string BriefFileName
        {
            get { return Path.GetFileName(FileName); }
        }

        public bool IsContainFileName
        {
            get { return !String.IsNullOrEmpty(FileName); }
        }

        public CommentStatus StatusValue
        {
            get { return Editable.Status; }
        }

        public CommentStatusWithDefect StatusWithDefect
        {
            get { return Editable.StatusWithDefect; }
        }

        public EnumDescription<CommentStatus> Status
        {
            get
            {
                return Editable.Status.FromValue();
            }
            set
            {
                if (value != null && Editable.Status != value.Value)
                {
                    Editable.Status = value.Value;
                    SetStatusUpdatedProperties("Status");
                }
            }
        }

        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "False alarm.")]
        public bool HasDefect
        {
            get { return Editable.HasDefect; }
            set
            {
                if (Editable.HasDefect != value)
                {
                    Editable.HasDefect = value;
                    SetStatusUpdatedProperties("HasDefect");
                }
            }
        }

        public string CommentAuthor
        {
            get { return Entity.Author == null ? string.Empty : Entity.Author.FullName; }
        }

        public string ModifiedDateToolTip
        {
            get
            {
                var time = GetModifiedTimeUtc();
                return "Modified: " + DateTimeFormatter.GetTimeText(time);
            }
        }

        public string ModifiedDateText
        {
            get
            {
                var now = DateTimeHelper.Now;
                var time = GetModifiedTimeUtc();

                return DateTimeFormatter.GetPassedTimeText(now - time);
            }
        }

        public CollectionView Assignees
        {
            get
            {
                // Each get builds a new view. The handler is detached from the previous view
                // first, so only the latest view writes its selection back to Editable.Assignee.
                if (_assignees != null)
                    _assignees.CurrentChanged -= OnCurrentAssigneeChanged;

                bool canModify = CanModifyEntity;
                Func<Guid, bool> canBeAssignee;
                var review = Editable.Review;
                // If the user cannot modify the comment, no one passes this check, and the list
                // falls back to the current assignee only. With no review, everyone who has the
                // comment-modify role qualifies.
                if (review == null || !canModify)
                    canBeAssignee = _ => canModify;
                else
                {
                    // Within a review, the moderator, the assignees and the reviewers are
                    // eligible. A HashSet removes anyone who holds more than one of these roles.
                    HashSet<Guid> reviewers = new HashSet<Guid>();
                    if (review.ModeratorId != null)
                        reviewers.Add(Editable.Review.ModeratorId.Value);
                    foreach (var assignee in review.Assignees)
                        reviewers.Add(assignee.UserId);
                    foreach (var reviewer in review.Reviewers)
                        reviewers.Add(reviewer.UserId);
                    canBeAssignee = reviewers.Contains;
                }

                _assignees = UserHelper.GetUsers(Editable.ProjectId, Editable.Assignee,
                                            a => ProjectAccessHelper.CanModifyComments(a.Role) &&
                                                 (canBeAssignee(a.UserId) || a.UserId == Entity.AssigneeId));
                _assignees.CurrentChanged += OnCurrentAssigneeChanged;
                return _assignees;
            }
        }

        public string AssigneeText
        {
            get
            {
                return Entity.Assignee == null ? null : "Assigned to " + Entity.Assignee.FullName;
            }
        }

        public bool AreRepliesDirty
        {
            get
            {
                foreach (var k in Replies)
                {
                    // A lone reply with empty text is the blank one opened automatically on
                    // expand, and it does not count as unsaved work. With two or more replies, any
                    // dirty reply counts.
                    if (k.IsDirty && (Replies.Count != 1 || !String.IsNullOrEmpty(k.Text)))
                        return true;
                }
                return false;
            }
        }

        public bool CanAddReply
        {
            get
            {
                return _canAddReplies && !IsNew &&
                    Editable.Status != CommentStatus.Closed &&
                    AccessHelper.CanAddReply(Editable) &&
                    ChangeContexts.Replies.GetAddedRepliesCount(Entity.Id) == 0;
            }
        }

        public int NumericId
        {
            get { return Editable.NumericId; }
        }

        public IList<ReplyViewModel> Replies
        {
            get
            {
                // Returns null when replies are disabled, and callers must check for that. The
                // list is built lazily from stored replies and skips deleted ones.
                if (!_canAddReplies)
                    return null;
                if (_replies == null)
                {
                    _replies = new List<ReplyViewModel>();
                    foreach (var reply in ChangeContexts.Replies.GetReplies(Entity.Id))
                    {
                        if (!reply.IsDeleted)
                            AddReplyViewModel(reply, false);
                    }
                }
                // Callers get a read-only wrapper, and changes go through AddReplyViewModel and
                // RemoveReplyViewModel only.
                return ReadOnlyCollection.Create(_replies);
            }
        }

        #endregion
        #region Commands

        public ICommand AddReplyCommand
        {
            get
            {
                return _addReplyCommand ??
                    (_addReplyCommand = new DelegateCommand(() => CanAddReply, () => CreateReply(true)));
            }
        }

        public ICommand NavigateToEditorCommand
        {
            get
            {
                return _navigateToEditorCommand ?? (_navigateToEditorCommand = new DelegateCommand(() =>
                {
                    if (CanNavigateToEditor)
                    {
                        var comparerType = ReviewAssistantOptions.Instance.DiffToolOptions.ComparisonType;
                        var ideVersion = GlobalServiceProvider.GetService<IResourceManager>().GetVsVersion();
                        var canOpenRevisionForLocalChanges = 
                            comparerType == DiffToolOptions.ComparerType.BuiltIn || (comparerType == DiffToolOptions.ComparerType.CodeCompare && ideVersion > 10);
                        var repoType = Editable.Repository != null ? Editable.Repository.Info.Type : RepositoryType.None;
                        // A revision comparison is used only when a revision is known, the diff
                        // tool can show local changes, and the repository is versioned. Otherwise
                        // the working copy is opened.
                        if (!string.IsNullOrEmpty(Revision) && canOpenRevisionForLocalChanges && repoType != RepositoryType.None)
                            ActionsManager.Get<ComparisonActionBase>().Execute(this);
                        else
                            ActionsManager.Get<OpenWorkingCopyAction>().Execute(this);

                        // The comment is marked as read whatever the action returned. The other
                        // open commands mark it read only on success.
                        UnreadTracker.Instance.Comments.MarkAsRead(Entity.Id);
                    }
                }));
            }
        }

        public ICommand OpenCompareCommand
        {
            get
            {
                if (_openCompareCommand == null)
                    _openCompareCommand = ActionsManager.CreateDelegateCommand<AlwaysCompareAction>(this);
                return _openCompareCommand;
            }
        }

        public ICommand OpenRevisionCommand
        {
            get
            {
                return _openRevisionCommand ?? (_openRevisionCommand = new DelegateCommand(OpenRevision));
            }
        }

        public ICommand OpenEndRevision
        {
            get
            {
                return _openEndRevision ?? (_openEndRevision = new DelegateCommand(() =>
                {
                    var action = new NeverCompareAction();
                    if (action.Execute(this))
                        UnreadTracker.Instance.Comments.MarkAsRead(Entity.Id);
                }));
            }
        }

        public ICommand OpenWorkingCopyCommand
        {
            get
            {
                return _openWorkingCopyCommand ?? (_openWorkingCopyCommand = new DelegateCommand(() =>
                {
                    var action = new OpenWorkingCopyAction();
                    if (action.Execute(this))
                        UnreadTracker.Instance.Comments.MarkAsRead(Entity.Id);
                }));
            }
        }

        public ICommand FinishCommand
        {
            get { return _commands[CommentStatus.Fixed]; }
        }

        public ICommand CloseCommand
        {
            get { return _commands[CommentStatus.Closed]; }
        }

        public ICommand ReopenCommand
        {
            get { return _commands[CommentStatus.Open]; }
        }

        public ICommand MarkAsReadCommand
        {
            get
            {
                return _markAsReadCommand ??
                    (_markAsReadCommand = new DelegateCommand(() => !IsRead, () => UnreadTracker.Instance.Comments.MarkAsRead(Entity.Id)));
            }
        }

        public ICommand CopyLinkCommand
        {
            get
            {
                return _copyLinkCommand ?? (_copyLinkCommand = new DelegateCommand(() =>
                {
                    // A comment outside a review has review 0 in its link.
                    ClipboardWatcher.SetText(ReviewUriHandler.GetReviewUri(Editable.Review != null ? Editable.Review.NumericId : 0, Editable.Project.Name, NumericId));
                }));
            }
        }

        public ICommand MarkAsUnreadCommand
        {
            get
            {
                return _markAsUnreadCommand ??
                       (_markAsUnreadCommand = new DelegateCommand(() => IsRead, () => UnreadTracker.Instance.Comments.MarkAsUnread(Entity.Id)));
            }
        }

        public ICommand MarkAllAsReadCommand
        {
            get
            {
                var board = GlobalServiceProvider.GetService<BoardViewModel>();
                return board != null ? board.CommentsViewModel.MarkAllAsReadCommand : null;
            }
        }

        public ICommand EditCommand
        {
            get
            {
                return _editCommand ?? (_editCommand = new DelegateCommand(() => CanEdit, () => IsInEdit = true));
            }
        }

        #endregion

        public bool ShowFinish
        {
            get { return CanFinish; }
        }

        public bool ShowClose
        {
            // When the comment has a defect and Finish is offered, Close is hidden so that the
            // finish path is taken.
            get { return CanClose && (!HasDefect || !ShowFinish); }
        }

        public bool ShowReopen
        {
            get { return CanReopen; }
        }

        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "False alarm.")]
        public bool CanFinish
        {
            get { return CanDoTransition(CommentTransitionType.Finish); }
        }

        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "False alarm.")]
        public bool CanClose
        {
            get
            {
                // A defect, or a project that does not use the simple workflow, requires the
                // approval close transition.
                if (HasDefect || !Editable.Project.SimpleWorkflow)
                    return CanDoTransition(CommentTransitionType.CloseStrict);
                return CanDoTransition(CommentTransitionType.CloseRegular);
            }
        }

        [SuppressMessage("Microsoft.MSInternal", "CA903:InternalNamespaceShouldNotContainPublicTypes", Justification = "False alarm.")]
        public bool CanReopen
        {
            get { return CanDoTransition(CommentTransitionType.Reopen); }
        }

        public bool CanEdit
        {
            get { return !IsInEdit && CanModifyEntity; }
        }

        public bool ShowAssignee
        {
            // Inside a review, the assignee is shown only when the review has more than one
            // assignee.
            get { return Editable.Review == null || Editable.Review.Assignees.Count > 1; }
        }

        public bool IsRead
        {
            get { return UnreadTracker.Instance.Comments.IsRead(Entity.Id); }
        }

        public bool IsInEdit
        {
            get { return _isEditMode; }
            set
            {
                // Entering edit mode expands the comment first and then sets IsDirty. Leaving edit
                // mode leaves IsDirty as it is.
                if (value != _isEditMode)
                {
                    if (value)
                        IsExpanded = true;
                    _isEditMode = value;
                    OnPropertyChanged("IsInEdit", "CanEdit");
                    if (value)
                        IsDirty = true;
                }
            }
        }

        public ReplyViewModel CurrentReply
        {
            get { return _currentReply; }
            set { _currentReply = value; }
        }

        #endregion

        #region Virtual methods

        private void AddStatusCommand(CommentStatus status, Func<bool> canExecute)
        {
            var captureStatus = status;
            // The status is copied into a local, and each command calls ChangeStatus with its own
            // status.
            var command = new DelegateCommand(() => ChangeStatus(captureStatus));
            _commands.Add(captureStatus, command);
            // The predicate is stored beside the command but is not given to DelegateCommand, so
            // callers use CanFinish, CanClose or CanReopen (or ShowFinish and the like) to decide
            // whether an action is available.
            _canExecuters.Add(captureStatus, canExecute);
        }

        #endregion

        public override bool Validate()
        {
            var result = base.Validate();

            // An assignee is required only for comments outside a review.
            if (Editable.Assignee == null && Editable.Review == null)
            {
                Errors.Add(new EntityViewModelError(Strings.CommentEmptyAssignee));
                result = false;
            }

            // Text is the editable copy, so this checks the pending text and not the stored text.
            if (string.IsNullOrEmpty(Text))
            {
                Errors.Add(new EntityViewModelError(Strings.CommentEmptyDescription));
                result = false;
            }

            return result;
        }

        public bool CommitReplies()
        {
            if (!_canAddReplies)
                return true;

            // Dirty replies are collected first because Cancel and Apply can raise Removed or
            // Applied, and those handlers change _replies while it would otherwise be iterated.
            var dirtyReplies = new List<ReplyViewModel>();
            foreach (var reply in Replies)
            {
                if (reply.IsDirty)
                    dirtyReplies.Add(reply);
                else
                    reply.IsEditing = false;
            }
            foreach (var reply in dirtyReplies)
            {
                // An empty dirty reply is discarded instead of saved. The first reply that fails
                // to apply stops the loop and returns false, so later replies stay pending.
                if (string.IsNullOrEmpty(reply.Text))
                    reply.Cancel(true);
                else if (!reply.Apply(false))
                    return false;
            }
            return true;
        }

        public override bool ContainEntity(Comment entity)
        {
            if (entity == null)
                return false;
            return Entity.Id == entity.Id;
        }

        public double GetEstimatedHeight(double availableWidth)
        {
            int lineCount;
            double height;

            // Assumes about 6 px per character with a 40 px margin. For example, a width of 640
            // gives 100 characters per line. Math.Max keeps the value at least 1 for narrow or
            // negative widths.
            int charactersInLine = Math.Max(1, (int)((availableWidth - 40) / 6));
            lineCount = TextHelper.GetLineCount(Editable.Text, charactersInLine);
            // The base height is 68 expanded or 42 collapsed. Each reply adds 56 while being
            // edited or 17 otherwise, and every text line adds 15.
            height = IsExpanded ? 68 : 42;
            if (IsExpanded && Replies != null)
            {
                foreach (var replyModel in Replies)
                {
                    height += replyModel.IsDirty ? 56 : 17;
                    lineCount += TextHelper.GetLineCount(replyModel.Editable.Text, charactersInLine);
                }
            }
            return height + 15 * lineCount; // 15 - WPF defaults
        }

        #region Internal methods

        internal void RefreshAllProperties()
        {
            UpdateAllProperties();
        }

        internal void RaiseAllStatusProperties()
        {
            SetStatusUpdatedProperties(null);
        }

        #endregion

        #region Overridden methods

        protected override void Dispose(bool disposing)
        {
            // The handler is detached from the tracker before disposal so that it no longer
            // reaches this view model.
            UnreadTracker.Instance.Changed.RemoveHandler(this, OnUnreadTrackerChanged);
            base.Dispose(disposing);
        }

        protected override void OnApplied()
        {
            IsInEdit = false;
        }

        protected override bool OnRemoving()
        {
            // A new comment is removed without asking for confirmation.
            return base.OnRemoving() && (IsNew || MessageWindow.ShowPromptYesNo(Strings.CommentDeleteConfirmation));
        }

        protected override bool OnCanceling()
        {
            return
                base.OnCanceling() &&
                (Editable.MemberwiseEquals(Entity) || MessageWindow.ShowPromptYesNo(Strings.CancelChangesQuestion));
        }

        protected override void OnCanceled()
        {
            base.OnCanceled();
            // New, unsaved replies are removed from the change context, and the list is dropped so
            // the next Replies read rebuilds it from storage.
            if (_replies != null)
            {
                foreach (var viewModel in _replies)
                {
                    if (viewModel.IsNew)
                        ChangeContexts.Replies.RemoveItem(viewModel.Entity);
                }
                _replies = null;
            }
            IsInEdit = false;
        }

        protected override StorageChangeContext GetParentChangeContext()
        {
            return ChangeContexts.Comments.StorageContext;
        }

        protected override ItemsChangeContext<Comment> GetChangeContext(
            StorageChangeContext storageChangeContext)
        {
            if (storageChangeContext == null)
                throw new ArgumentNullException("storageChangeContext");
            return storageChangeContext.Comments;
        }

        protected override void Collapse(CancelEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException("args");
            // Collapsing is refused when pending replies cannot be committed. This check is
            // skipped while applying or when the comment itself is dirty.
            if (!IsApplying && !IsDirty && !CommitReplies())
            {
                args.Cancel = true;
                return;
            }
            base.Collapse(args);
        }

        protected override OperationResult ApplyEntity()
        {
            // Replies are committed before the comment itself. If a stored comment is unchanged,
            // its own commit is skipped and Ok is returned; a new one is edited in place (Editable
            // is Entity), so it is always committed.
            if (!CommitReplies())
                return new OperationResult(OperationResultStatus.SilentError);
            if (!IsNew && Entity.MemberwiseEquals(Editable))
                return OperationResult.Ok;

            return ChangeContext.CommitItem(Editable);
        }

        protected override void OnIsExpandedChanged()
        {
            if (!IsExpanded)
                IsInEdit = false;
            if (_isLoaded)
                UnreadTracker.Instance.Comments.MarkAsRead(Entity.Id);
            ExpandedStateStore.GetInstance().SetExpanded(Entity.Id, EntityType, IsExpanded);
            // Expanding a comment that has no replies opens an empty reply that is ready for
            // input. The empty-text rule in AreRepliesDirty and CommitReplies keeps it from being
            // saved unless text is typed.
            if (_isLoaded && CanAddReply && (IsExpanded && Replies.Count == 0))
                CreateReply(false);
        }

        #endregion

        #region Private methods

        private void AddReplyViewModel(Reply reply, bool isManual)
        {
            if (_replies != null)
            {
                var viewModel = new ReplyViewModel(reply);
                viewModel.IsEditing = viewModel.IsNew;
                viewModel.IsManuallyAdded = isManual;
                viewModel.Removed.AddHandler(this, OnReplyRemoved);
                viewModel.Applied.AddHandler(this, OnReplyApplied);
                viewModel.OpeningReplyMenu += (sender, e) =>
                {
                    var replyViewModel = sender as ReplyViewModel;
                    if (replyViewModel != null)
                        CurrentReply = replyViewModel;
                };
                _replies.Add(viewModel);
            }
        }

        private void RemoveReplyViewModel(Reply reply)
        {
            if (_replies != null)
            {
                for (int i = 0; i < _replies.Count; i++)
                {
                    var viewModel = _replies[i];
                    if (viewModel.Entity.Id == reply.Id)
                    {
                        _replies.RemoveAt(i);
                        viewModel.Removed.RemoveHandler(this, OnReplyRemoved);
                        viewModel.Applied.RemoveHandler(this, OnReplyApplied);
                        break;
                    }
                }
            }
        }

        private DateTime GetModifiedTimeUtc()
        {
            var modified = Editable.RowInfo.Modified;
            var replies = ChangeContexts.Replies.GetReplies(Entity.Id);
            if (replies.Count > 0)
            {
                // The last reply in the list is taken as the newest, and the later of its time and
                // the comment's time wins.
                var replyModified = replies[replies.Count - 1].RowInfo.Modified;
                if (replyModified > modified)
                    modified = replyModified;
            }
            return modified;
        }

        private void OpenRevision()
        {
            var action = new ClearBaseFileKeyAction();
            if (action.Execute(this))
                UnreadTracker.Instance.Comments.MarkAsRead(Entity.Id);
        }

        #endregion

        #region Overridden methods

        private void OnCurrentAssigneeChanged(object sender, EventArgs e)
        {
            var currentAssignee = UserHelper.GetCurrentUser(_assignees);
            if (currentAssignee == null || currentAssignee.Id != Editable.AssigneeId)
            {
                Editable.Assignee = currentAssignee;
                SetAssigneeUpdatedProperties();
            }
        }

        #endregion

        #region Changes handlers

        private void CreateReply(bool isManual)
        {
            if (!_canAddReplies)
                return;

            var reply = new Reply { Id = GuidHelper.NewGuid(), Comment = Entity, Author = Storage.Instance.CurrentUser, Context = Editable.Context };
            ChangeContexts.Replies.AddItem(reply);
            AddReplyViewModel(reply, isManual);
            SetRepliesUpdatedProperties();
        }

        void OnReplyRemoved(object sender, ParamEventArgs<Reply> e)
        {
            RemoveReplyViewModel(e.Param);
            SetRepliesUpdatedProperties();
        }

        void OnReplyApplied(object sender, ParamEventArgs<Reply> e)
        {
            var sendingViewModel = (ReplyViewModel)sender;
            var reply = e.Param;
            // A new reply is swapped for a view model built from the stored item, so later edits
            // track the committed entity instead of the draft.
            if (sendingViewModel.IsNew)
            {
                RemoveReplyViewModel(e.Param);
                AddReplyViewModel(ChangeContexts.Replies.GetItemById(reply.Id), false);
                SetRepliesUpdatedProperties();
            }
            OnPropertyChanged("AreRepliesDirty"); // Exception on
            OnPropertyChanged("ReplyCountText");  // calling SetRepliesUpdatedProperties()
        }

        void OnUnreadTrackerChanged(object sender, ParamEventArgs<HashSet<Guid>> e)
        {
            // Null is raised together with the named properties, which WPF treats as all
            // properties changed.
            if (e.Param.Contains(Entity.Id))
                OnPropertyChanged(null, "IsRead", "MarkAsReadCommand", "MarkAsUnreadCommand", "MarkAllAsReadCommand");
        }

        void ChangeStatus(CommentStatus status)
        {
            // If the apply fails and there were earlier unsaved edits, only the status is
            // restored, keeping those edits. Otherwise the whole change is cancelled.
            var wasDirty = IsDirty;
            Status = status.FromValue();
            if (!Apply(false))
            {
                if (wasDirty)
                    Status = Entity.Status.FromValue();
                else
                    Cancel(true);
            }
        }

        #endregion

        #region Changes updaters

        private void SetRepliesUpdatedProperties()
        {
            OnPropertyChanged(null, "AreRepliesDirty", "CanAddReply", "ModifiedDate");
        }

        private void SetAssigneeUpdatedProperties()
        {
            OnPropertyChanged(null, "AssigneeText");
        }

        private void SetStatusUpdatedProperties(string changedProperty)
        {
            OnPropertyChanged(changedProperty, "StatusValue", "StatusWithDefect", "CanAddReply", "CanFinish", "CanClose", "CanReopen", "Status", "HasDefect", "ShowClose", "ShowReopen");
        }

        #endregion

        private IList<CommentRole> GetCommentRoles()
        {
            var roles = new List<CommentRole>();

            var currentUser = Storage.Instance.CurrentUser;
            // With no current user, an empty store, or no role in the project, the user has no
            // roles, and every role-based workflow check then gets an empty list.
            if (currentUser == null)
                return roles;

            // we need to show the comment the user who started the service after we load info from store, this info can be empty
            if (Storage.Instance.IsEmpty)
                return roles;

            if (Storage.Instance.Projects.GetProjectUserRole(Editable.ProjectId) == ProjectRole.None)
                return roles;
            if (Editable.AuthorId == currentUser.Id)
                roles.Add(CommentRole.Creator);
            // Without a review, the project owner acts as moderator and the comment's own assignee
            // is AssignedTo. Within a review, these roles come from the review.
            if (Editable.Review == null)
            {
                if (AccessHelper.IsOwner(Editable.ProjectId))
                    roles.Add(CommentRole.Moderator);
                if (Editable.AssigneeId != null && Editable.AssigneeId.Value == currentUser.Id)
                    roles.Add(CommentRole.Assignee);
            }
            else
            {
                if (Editable.Review.ModeratorId != null && Editable.Review.ModeratorId.Value == currentUser.Id)
                    roles.Add(CommentRole.Moderator);
                if (Editable.Review.Assignees.Any(a => a.UserId == currentUser.Id))
                    roles.Add(CommentRole.Assignee);

                foreach (var reviewer in Editable.Review.Reviewers)
                {
                    if (reviewer.UserId == currentUser.Id)
                    {
                        roles.Add(CommentRole.Reviewer);
                        // A user is added as Reviewer at most once, even if listed several times.
                        break;
                    }
                }
            }

            return roles;
        }

        private bool CanDoTransition(CommentTransitionType transitionType)
        {
            var roles = GetCommentRoles();
            // The status and defect used are the pending values on Editable, not the stored ones.
            return CommentWorkflow.CanDoTransition(transitionType, roles, Status.Value, HasDefect);
        }
    }
}
