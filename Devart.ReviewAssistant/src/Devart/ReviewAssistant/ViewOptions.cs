using System;
using Devart.Common;
using Devart.ReviewAssistant.Models;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// What the board shows, for this session: the selected comment parent, the review filter and
    /// the search text.
    /// </summary>
    public class ViewOptions
    {
        private static readonly ViewOptions instance = new ViewOptions();
        private readonly DisplayFilterOptions filterOptions = new DisplayFilterOptions();

        private ViewOptions()
        {
        }

        public static ViewOptions Instance
        {
            get { return instance; }
        }

        public DisplayFilterOptions FilterOptions
        {
            get { return filterOptions; }
        }

        /// <summary>
        /// Every change raises Changed once.
        /// </summary>
        public class DisplayFilterOptions
        {
            private readonly WeakEvent changed;
            private CommentParentId commentParentId = new CommentParentId();
            private DataFilterType filterType;
            private string searchText;
            private ReviewsViewModel reviewsViewModel;

            internal DisplayFilterOptions()
            {
                changed = new WeakEvent(this);
            }

            public WeakEvent Changed
            {
                get { return changed; }
            }

            /// <summary>
            /// The entry selected in the board's review list, once the board is there.
            /// </summary>
            public CommentParentId CommentParentId
            {
                get { return reviewsViewModel != null ? reviewsViewModel.CommentParentId : commentParentId; }
                set
                {
                    if (reviewsViewModel != null)
                    {
                        reviewsViewModel.CommentParentId = value;
                        return;
                    }
                    commentParentId = value ?? new CommentParentId();
                    OnChange();
                }
            }

            public DataFilterType FilterType
            {
                get { return filterType; }
                set
                {
                    filterType = value;
                    OnChange();
                }
            }

            public string SearchText
            {
                get { return searchText; }
                set
                {
                    searchText = value;
                    OnChange();
                }
            }

            /// <summary>
            /// True when the comments of the parent are shown unfiltered.
            /// </summary>
            public bool IsEmpty(CommentParentId parentId)
            {
                return string.IsNullOrEmpty(searchText) && CommentParentId == parentId;
            }

            /// <summary>
            /// Drops the search and the review filter.
            /// </summary>
            public void Reset()
            {
                searchText = null;
                filterType = default(DataFilterType);
                OnChange();
            }

            /// <summary>
            /// Drops the search and shows the comments of the parent.
            /// </summary>
            public void Reset(CommentParentId parentId)
            {
                searchText = null;
                CommentParentId = parentId;
                OnChange();
            }

            /// <summary>
            /// From now on the selection of the list is the comment parent; a change of it is a
            /// change of these options.
            /// </summary>
            public void SetReviewsViewModel(ReviewsViewModel viewModel)
            {
                if (reviewsViewModel != null)
                    reviewsViewModel.SelectedReviewChanged -= OnSelectedReviewChanged;
                reviewsViewModel = viewModel;
                viewModel.SelectedReviewChanged += OnSelectedReviewChanged;
            }

            private void OnSelectedReviewChanged(object sender, ParamEventArgs<ISelectableItemIdentifier> e)
            {
                OnChange();
            }

            private void OnChange()
            {
                changed.Invoke(EventArgs.Empty);
            }
        }
    }
}
