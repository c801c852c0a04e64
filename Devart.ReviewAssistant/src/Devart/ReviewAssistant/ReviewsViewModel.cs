/*
 * Keeps the list of entries the comment board can show: reviews, plus projects that have unread
 * comments matching the filter. It tracks which entry is selected and switches the board layout
 * between the list and the details view. Storage changes, navigation events and filter changes are
 * subscribed in the constructor and unsubscribed in Dispose. After each rebuild of the list, the
 * earlier selection is checked again; if it no longer matches any entry, the layout goes back to
 * the list. Selecting an entry raises SelectedReviewChanged and makes its project current.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Input;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
    public class ReviewsViewModel : StorageEntityListViewModel<Review, CommentParent>
    {
        private readonly BoardViewModel boardViewModel;
        private ICommand addReview;
        private ICommand addInitialReview;
        /// <summary>
        /// Id of a project to include in the list on the next rebuild even if it has no unread
        /// comments. FillViewModels clears it after one pass.
        /// </summary>
        private Guid? viewProject;
        /// <summary>
        /// The selected entry. The Review setter replaces null with a fresh empty CommentParent, so
        /// setting null does not leave it null.
        /// </summary>
        private CommentParent review;
        /// <summary>
        /// True while SetSelectedReview runs, so filter changes raised during selection do not
        /// rebuild the list.
        /// </summary>
        private bool selectedReviewUpdating;
        /// <summary>
        /// The review shown in the comments pane when the last rebuild began, used afterwards to
        /// decide whether to go back to the list.
        /// </summary>
        private ReviewViewModel previousCommentsViewModel;
        private ParamEventHandler<ISelectableItemIdentifier> selectedReviewChanged;

        public ReviewsViewModel(BoardViewModel boardViewModel)
        {
            this.boardViewModel = boardViewModel;
            review = new CommentParent(boardViewModel);
            ViewOptions.Instance.FilterOptions.SetReviewsViewModel(this);
            Storage.Instance.GetChanges += Instance_GetChanges;
            EventAggregator.Instance.NavigateToComment += OnNavigateToComment;
            EventAggregator.Instance.NavigateToReview += OnNavigateToReview;
            ViewOptions.Instance.FilterOptions.Changed.AddHandler<ReviewsViewModel>(this, OnFilterOptionsChanged);
        }

        public event ParamEventHandler<ISelectableItemIdentifier> SelectedReviewChanged
        {
            // Same lock-free compare-and-swap subscribe and unsubscribe loop as a field-like
            // event.
            add
            {
                ParamEventHandler<ISelectableItemIdentifier> eventHandler = selectedReviewChanged;
                ParamEventHandler<ISelectableItemIdentifier> tmp;
                do
                {
                    tmp = eventHandler;
                    ParamEventHandler<ISelectableItemIdentifier> newValue = (ParamEventHandler<ISelectableItemIdentifier>)Delegate.Combine(tmp, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref selectedReviewChanged, newValue, tmp);
                } while (eventHandler != tmp);
            }
            remove
            {
                ParamEventHandler<ISelectableItemIdentifier> eventHandler = selectedReviewChanged;
                ParamEventHandler<ISelectableItemIdentifier> tmp;
                do
                {
                    tmp = eventHandler;
                    ParamEventHandler<ISelectableItemIdentifier> newValue = (ParamEventHandler<ISelectableItemIdentifier>)Delegate.Remove(tmp, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref selectedReviewChanged, newValue, tmp);
                } while (eventHandler != tmp);
            }
        }

        public CommentParentId CommentParentId
        {
            get { return Review == null ? new CommentParentId() : Review.Id; }
            set
            {
                // A null or NotDefined id clears the selection to an empty placeholder entry.
                if (value == null || value.Type == CommentParentType.NotDefined)
                {
                    Review = null;
                    return;
                }
                CommentParent newReview = FindCommentParent(value);
                // For a Project-type id that is not listed, its ItemId is taken as a project to
                // force into the list, the list is rebuilt, and the lookup runs again; the result
                // may still be null.
                if (value.Type == CommentParentType.Project)
                {
                    if (newReview != null)
                    {
                        Review = newReview;
                    }
                    else
                    {
                        viewProject = value.ItemId;
                        Update();
                        Review = FindCommentParent(value);
                    }
                    return;
                }
                Review = newReview;
            }
        }

        public CommentParent Review
        {
            get { return review; }
            set
            {
                // Order matters: listeners get SelectedReviewChanged before the Review property
                // change. The current project is set only for entries that wrap a review.
                if (value == null)
                    value = new CommentParent(boardViewModel);
                if (value != review)
                {
                    review = value;
                    SetSelectedReview(value.ListItemId, true);
                    OnPropertyChanged("Review");
                    if (review.Review != null)
                        Storage.Instance.SetCurrentProject(review.Review.Editable.Project);
                    // A selected entry shows its details.
                    if (review.ListItemId != null)
                        boardViewModel.LayoutViewModel.SwitchToReviewDetails();
                }
            }
        }

        public CommentsViewModel Comments
        {
            get { return boardViewModel.CommentsViewModel; }
        }

        public ICommand AddReviewCommand
        {
            get
            {
                // Commands are created on first read and cached.
                if (addReview == null)
                    addReview = ActionsManager.CreateDelegateCommand<AddReviewAction>(this);

                return addReview;
            }
        }

        public ICommand AddInitialReviewCommand
        {
            get
            {
                if (addInitialReview == null)
                    addInitialReview = ActionsManager.CreateDelegateCommand<AddInitialReviewAction>(this);

                return addInitialReview;
            }
        }


        protected override ItemsChangeContext<Review> ChangeContext
        {
            get { return ChangeContexts.Reviews; }
        }

        protected override IComparer<Review> Comparer
        {
            get { return new ReviewComparer(); }
        }

        public bool CheckChanges()
        {
            // Dirty comments are committed first; if any of them fails, the method stops and
            // returns false. After that, a dirty review with default values is cancelled rather
            // than saved, and any other dirty review is applied.
            if (!ApplyCommentsChanges())
                return false;

            ReviewViewModel prevReview = boardViewModel.CommentsViewModel.ReviewViewModel;
            if (prevReview == null || !prevReview.IsDirty)
                return true;

            if (prevReview.HasDefaultValues)
                return prevReview.Cancel(true);
            return prevReview.Apply(false);
        }

        protected override void InsertNewEntity(CommentParent viewModel)
        {
            // A project entry goes right after the leading run of review entries. A review entry
            // goes first. For example, with [review, review, project], a new project is inserted
            // at index 2.
            int index = 0;
            if (viewModel.Id.Type == CommentParentType.Project)
            {
                index = 0;
                foreach (CommentParent review in Entities)
                {
                    if (review.Id.Type != CommentParentType.Review)
                        break;
                    index++;
                }
            }
            Entities.Insert(index, viewModel);
        }

        protected override void Dispose(bool disposing)
        {
            Storage.Instance.GetChanges -= Instance_GetChanges;
            EventAggregator.Instance.NavigateToComment -= OnNavigateToComment;
            EventAggregator.Instance.NavigateToReview -= OnNavigateToReview;
            ViewOptions.Instance.FilterOptions.Changed.RemoveHandler<ReviewsViewModel>(this, OnFilterOptionsChanged);
            base.Dispose(disposing);
        }

        protected override void OnStorageItemsChanged(ItemChangesEventArgs<Review> e)
        {
            // The selected review's id is captured before the base refresh, so the list can be
            // checked afterwards for that review.
            Guid? prevReviewId = GetReviewId(Review);
            base.OnStorageItemsChanged(e);
            RestoreReviewIfNecessary(prevReviewId);
            bool needUpdate = false;
            bool stopUpdate = false;
            // A removed review that is currently selected marks the selection for a refresh. For
            // each added review found in the list, that entry is selected and the details view is
            // shown. The outer loop keeps going, so with several added reviews the last match
            // stays selected.
            foreach (ItemChange<Review> item in e.GetChanges(ItemChangeType.Added, ItemChangeType.Removed))
            {
                if (item.Item != null)
                {
                    if (item.ChangeType == ItemChangeType.Removed)
                    {
                        needUpdate = needUpdate || (Review != null && Review.Review != null && Review.Review.Entity.Id == item.Item.Id);
                    }
                    else
                    {
                        foreach (CommentParent cp in Entities)
                        {
                            if (cp.ViewModel != null && cp.ViewModel.Entity.Id == item.Item.Id)
                            {
                                this.Review = cp;
                                boardViewModel.LayoutViewModel.SwitchToReviewDetails();
                                stopUpdate = true;
                                break;
                            }
                        }
                    }
                }
            }
            // A refresh after a removal raises only the ProjectName change, not
            // SelectedReviewChanged, and is skipped if an added review was just selected.
            if (needUpdate && !stopUpdate)
                SetSelectedReview(Review.ListItemId, false);
        }

        protected override void FillViewModels(IList<CommentParent> collection)
        {
            RefreshReviewGroupDescriptions();
            // The review shown in the comments pane is captured before the list is rebuilt.
            this.previousCommentsViewModel = boardViewModel.CommentsViewModel.ReviewViewModel;
            foreach (Project project in AccessHelper.AllActiveProjects())
            {
                CommentParentId cpId = new CommentParentId(project);
                // A project is listed if it was forced in through viewProject, or if it has unread
                // comments and at least one of them passes the comment filter.
                if ((viewProject == project.Id) || 
                    (UnreadTracker.Instance.GetTotalCommentCount(cpId) > 0) &&
                    new CommentFilter(ChangeContexts.Comments, null).HasMatchingComments(cpId))
                {
                    collection.Add(new CommentParent(boardViewModel, project));

                }
            }
            viewProject = null;
            base.FillViewModels(collection);
            ((List<CommentParent>)collection).Sort();
            bool reload = false;
            foreach (CommentParent cp in collection)
            {
                // The layout stays as it is if some entry matches what the comments pane showed: a
                // project entry when no review was shown, or the entry for the same review.
                // Otherwise the layout switches to the list.
                if ((cp.Review == null && this.previousCommentsViewModel == null) ||
                    (this.previousCommentsViewModel != null && cp.Review != null &&
                    cp.Review.Entity.Id == this.previousCommentsViewModel.Entity.Id))
                {
                    reload = true;
                    break;
                }
            }
            if (!reload)
                boardViewModel.LayoutViewModel.SwitchToReviewList();
        }

        protected override CommentParent CreateViewModel(Review entity)
        {
            return new CommentParent(boardViewModel, new ReviewViewModel(boardViewModel, entity));
        }

        protected override Review CreateEntity()
        {
            // The new review starts with the current user as author and as its only assignee. It
            // gets a moderator only when the project does not use the simple workflow, and it has
            // one repository holding edition 1 with an empty revision set.
            Project project = Storage.Instance.CurrentProject;
            User author = Storage.Instance.CurrentUser;
            Review review = new Review
                                {
                                    Id = GuidHelper.NewGuid(),
                                    Project = project,
                                    Author = author
                                };

            if (!project.SimpleWorkflow)
                review.Moderator = author;

            review.Assignees.Add(new ReviewAssignee
                                     {
                                         Id = GuidHelper.NewGuid(),
                                         Review = review,
                                         User = author
                                     });

            ReviewRepository repository = new ReviewRepository
                                              {
                                                  Id = GuidHelper.NewGuid(),
                                                  Review = review,
                                                  RowInfo = RowInfo.Now
                                              };
            ReviewEdition edition = new ReviewEdition
                                        {
                                            EditionNo = 1,
                                            Id = GuidHelper.NewGuid(),
                                            ReviewRepository = repository,
                                            Revisions = new RevisionSet(string.Empty),
                                            RowInfo = RowInfo.Now
                                        };

            repository.Editions.Add(edition);
            review.Repositories.Add(repository);

            return review;
        }

        protected override ViewFilter<Review> CreateViewFilter()
        {
            return new ReviewFilter(ChangeContext, ChangeContexts.Comments);
        }

        protected override void OnStorageUpdated()
        {
            Guid? prevReviewId = GetReviewId(Review);
            base.OnStorageUpdated();
            RestoreReviewIfNecessary(prevReviewId);
            OnPropertyChanged("ProjectName");
        }

        private CommentParent FindCommentParent(CommentParentId parentId)
        {
            foreach (CommentParent cp in Entities)
            {
                if (cp.Id == parentId)
                    return cp;
            }
            return null;
        }

        private void RefreshReviewGroupDescriptions()
        {
            // Entries are grouped by project only when more than one active project exists. The
            // early return keeps the same group description from being added twice.
            var collectionView = (CollectionView)CollectionViewSource.GetDefaultView(Entities);
            var oldValue = collectionView.GroupDescriptions.Count > 0;
            var newValue = AccessHelper.AllActiveProjects().Count > 1;
            if (oldValue == newValue)
                return;

            if (newValue)
            {
                var propertyGroupDescription = new PropertyGroupDescription(ReviewViewModel.ProjectPropertyName);
                collectionView.GroupDescriptions.Add(propertyGroupDescription);
            }
            else
            {
                collectionView.GroupDescriptions.Clear();
            }
        }

        private bool ApplyCommentsChanges()
        {
            // Dirty comments are gathered first and then committed one by one. The method stops at
            // the first failed apply or reply commit, so comments committed before it stay
            // committed.
            List<CommentViewModel> dirtyComments = new List<CommentViewModel>();
            foreach (CommentViewModel commentVm in Comments.Entities)
            {
                if (commentVm.IsDirty || commentVm.AreRepliesDirty)
                    dirtyComments.Add(commentVm);
            }
            foreach (CommentViewModel comment in dirtyComments)
            {
                if (!comment.Apply(false))
                    return false;
                if (!comment.CommitReplies())
                    return false;
            }
            return true;
        }

        private void Instance_GetChanges(object sender, ParamEventArgs<ChangeItemCollection> e)
        {
            // Adds a pending-change entry for the storage's change check only when there are
            // unsaved changes, passing the apply and revert callbacks.
            if (IsDirty)
                e.Param.Add(new ChangeItem
                                (
                                    ChangeSource.Comment,
                                    Strings.ReviewViewChangedReviewMessageFormat,
                                    ApplyChanges,
                                    RevertChanges
                                ));
        }

        private void SetSelectedReview(ISelectableItemIdentifier value, bool raiseUpdate)
        {
            // The try/finally clears the flag even if a handler throws. ProjectName is notified
            // whether or not the event is raised.
            selectedReviewUpdating = true;
            try
            {
                if (raiseUpdate && selectedReviewChanged != null)
                    selectedReviewChanged(this, ParamEventArgs.From(value));
                OnPropertyChanged("ProjectName");
            }
            finally
            {
                selectedReviewUpdating = false;
            }
        }

        private Guid? GetReviewId(CommentParent cp)
        {
            // Null for project entries, for the empty placeholder, and for an entry whose review
            // has no entity.
            if (cp == null || cp.Review == null || cp.Review.Entity == null)
                return null;
            return cp.Review.Entity.Id;
        }

        private void RestoreReviewIfNecessary(Guid? reviewId)
        {
            // Returns early when an entry with the same review id still exists. A null id, meaning
            // a project entry or the placeholder was selected, matches any entry without a review.
            // In every other case, for example when the selected review was removed, the layout
            // goes back to the list.
            foreach (CommentParent cp in Entities)
            {
                Guid? cpReviewId = GetReviewId(cp);
                if (reviewId != cpReviewId)
                    continue;
                if (reviewId == null || (cpReviewId != null && reviewId == cpReviewId.Value))
                    return;
            }
            boardViewModel.LayoutViewModel.SwitchToReviewList();
        }

        private void OnNavigateToComment(object sender, ParamEventArgs<Comment> e)
        {
            boardViewModel.LayoutViewModel.SwitchToReviewDetails();
        }

        private void OnNavigateToReview(object sender, ParamEventArgs<Review> e)
        {
            // Selects the first entry that contains the review and shows its details. If no entry
            // contains it, nothing changes.
            foreach (CommentParent cp in Entities)
            {
                if (cp.ContainEntity(e.Param))
                {
                    Review = cp;
                    boardViewModel.LayoutViewModel.SwitchToReviewDetails();
                    return;
                }
            }
        }

        private void OnFilterOptionsChanged(object sender, EventArgs e)
        {
            // Filter changes raised while the selection is being updated are ignored. Any other
            // filter change rebuilds the list.
            if (!selectedReviewUpdating)
                this.Update();
        }
    }
}
