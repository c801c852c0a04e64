/*
 * Works out which panes are visible (review list, current review, comment list) from the layout
 * option and the comment filter, and keeps three splitter sizes in step with LayoutOptions. The
 * constructor builds the size slots, runs UpdateLayout once and subscribes to layout and filter
 * option changes, which rerun UpdateLayout; Dispose removes those handlers. In the Normal layout
 * the isCollapsed flag switches between the review list and the review details with its comments,
 * while both mixed layouts show every pane.
 */
using System;
using System.Windows.Input;

using Devart.ReviewAssistant.Store;

namespace Devart.ReviewAssistant
{
  public class LayoutViewModel : ViewModelBase
  {
    #region Public events

    public event EventHandler CurrentReviewVisibleChanged;

    #endregion Public events

    #region Public properties

  #region Layout

  private bool isReviewListVisible;
  public bool IsReviewListVisible
  {
    get { return isReviewListVisible; }
    set
    {
      if (isReviewListVisible != value)
      {
        isReviewListVisible = value;
        // A null property name tells listeners that every property may have changed, so dependants
        // such as ReviewHorizontalSize are read again.
        OnPropertyChanged(null);
      }
    }
  }

  private bool isCommentListVisible;
  public bool IsCommentListVisible
  {
    get { return isCommentListVisible; }
    set
    {
      if (isCommentListVisible != value)
      {
        isCommentListVisible = value;
        OnPropertyChanged(null);
      }
    }
  }

  public string DistinctiveProjectName
  {
    get
    {
      var reviews = boardViewModel.ReviewsViewModel;
      var commentParent = reviews != null ? reviews.Review : null;
      // Yields an empty name when no review model or review is present, or when the parent is not
      // a project.
      if (commentParent == null || commentParent.Id.Type != CommentParentType.Project)
        return string.Empty;
      
      return commentParent.DistinctiveProjectName;
    }
  }
  
  private bool isCurrentReviewVisible;

  public bool IsCurrentReviewVisible
  {
    get { return isCurrentReviewVisible; }
    set
    {
      if (isCurrentReviewVisible != value)
      {
        isCurrentReviewVisible = value;
        OnPropertyChanged(null);
        // Raised after the property notification, only on an actual change.
        if (CurrentReviewVisibleChanged != null)
          CurrentReviewVisibleChanged(this, null);
      }
    }
  }
  #endregion Layout

    #region ReviewListHorizontalSize

    public double ReviewListHorizontalSize
    {
      get { return reviewListHorizontalSize.GetSize(); }
      set { reviewListHorizontalSize.SetSize(value); }
    }
    #endregion ReviewListHorizontalSize

    #region ReviewListMixedSize

    public double ReviewListMixedSize
    {
      get { return reviewListMixedSize.GetSize(); }
      set { reviewListMixedSize.SetSize(value); }
    }

    #endregion ReviewListMixedSize

    #region ReviewHorizontalSize

    public double ReviewHorizontalSize
    {
      // Reports -1 while the current review is hidden, and ignores writes then, so the stored
      // option is not overwritten by a hidden pane.
      get { return isCurrentReviewVisible ? reviewHorizontalSize.GetSize() : -1; }
      set { if (isCurrentReviewVisible) reviewHorizontalSize.SetSize(value); }
    }

    #endregion ReviewHorizontalSize

    public bool HasAccess 
    {
      get { return boardViewModel.HasAccess; }
    }

    #endregion Public properties

    #region Private fields

    private readonly BoardViewModel boardViewModel;

    private readonly SizeSlot reviewListHorizontalSize;
    private readonly SizeSlot reviewListMixedSize;
    private readonly SizeSlot reviewHorizontalSize;

    private ICommand showReviewListCommand;

    #endregion Private fields

    #region Private properties

    private bool isCollapsed;
    private LayoutType layoutType;

    private LayoutOptions LayoutOptions
    {
      get { return ReviewAssistantOptions.Instance.LayoutOptions; }
    }

    #endregion Private properties

    #region Constructors

    public LayoutViewModel(BoardViewModel boardViewModel)
    {
      this.boardViewModel = boardViewModel;
      // Relays the board's ReviewsViewModel change so bindings on this object refresh too.
      boardViewModel.PropertyChanged += delegate(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
        if (e.PropertyName == "ReviewsViewModel")
          OnPropertyChanged("ReviewsViewModel");
      };
      reviewListHorizontalSize = new SizeSlot(this, "ReviewListHorizontalSize", LayoutOptions.ReviewListHorizontalSizeValues,
        StoreReviewListHorizontalSize);
      reviewListMixedSize = new SizeSlot(this, "ReviewListMixedSize", LayoutOptions.ReviewListMixedSizeValues,
        StoreReviewListMixedSize);
      reviewHorizontalSize = new SizeSlot(this, "ReviewHorizontalSize", LayoutOptions.ReviewHorizontalSizeValues,
        StoreReviewHorizontalSize);
      // Must run after the slots exist, because UpdateLayout calls SyncSize on them.
      UpdateLayout();
      LayoutOptions.Changed.AddHandler(this, LayoutOptionsOnChange);
      ViewOptions.Instance.FilterOptions.Changed.AddHandler(this, FilterOptionsOnChange);
    }

    #endregion Constructors

    #region Public methods

    public LayoutType Layout
    {
      get { return layoutType; }
      private set
      {
        if (layoutType == value)
          return;

        layoutType = value;
        OnPropertyChanged("Layout");
      }
    }

    #region Commands

    public ICommand ShowReviewListCommand
    {
      // Created on first use and reused afterwards.
      get { return showReviewListCommand ?? (showReviewListCommand = new DelegateCommand(SwitchToReviewList)); }
    }

    #endregion Commands

    public void SwitchToReviewDetails()
    {
      // Only the Normal layout collapses; a repeated call while already collapsed does nothing.
      if ((LayoutOptions.Layout != LayoutType.Normal) || isCollapsed)
        return;

      isCollapsed = true;
      UpdateLayout();
    }

    public void SwitchToReviewList()
    {
      if (LayoutOptions.Layout != LayoutType.Normal || !isCollapsed)
        return;

      var reviews = boardViewModel.ReviewsViewModel;
      // With no reviews model, or when CheckChanges returns false, the view stays on the details.
      if (reviews == null || !reviews.CheckChanges())
        return;

      isCollapsed = false;
      UpdateLayout();
    }

    #endregion Public methods

    #region Protected methods

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      LayoutOptions.Changed.RemoveHandler(this, LayoutOptionsOnChange);
      ViewOptions.Instance.FilterOptions.Changed.RemoveHandler(this, FilterOptionsOnChange);
    }

    #endregion Protected methods

    #region Private methods

    private void UpdateLayout()
    {
      // EndUpdate sits in finally so the Begin/End pairing holds even if a step throws.
      BeginUpdate();
      try
      {
        // The current review pane is shown only when the filter targets a review.
        var show = ViewOptions.Instance.FilterOptions.CommentParentId.Type == CommentParentType.Review;
        var layout = Layout = LayoutOptions.Layout;
        switch (layout)
        {
          case LayoutType.Normal:
            IsReviewListVisible = !isCollapsed;
            IsCurrentReviewVisible = show && isCollapsed;
            // Called after IsCurrentReviewVisible is set, because it reads that flag.
            UpdateReviewRead();
            IsCommentListVisible = isCollapsed;
            break;
          case LayoutType.Mixed1:
          case LayoutType.Mixed2:
            // Mixed layouts reset the flag, so a later return to Normal starts on the review list.
            isCollapsed = false;
            IsReviewListVisible = true;
            IsCurrentReviewVisible = show;
            IsCommentListVisible = true;
            UpdateReviewRead();
            break;
        }
        reviewListHorizontalSize.SyncSize(LayoutOptions.ReviewListHorizontalSize);
        reviewListMixedSize.SyncSize(LayoutOptions.ReviewListMixedSize);
        // Synced only when visible, matching the getter that reports -1 otherwise.
        if (IsCurrentReviewVisible)
          reviewHorizontalSize.SyncSize(LayoutOptions.ReviewHorizontalSize);
      }
      finally
      {
        EndUpdate();
      }
    }

    private void UpdateReviewRead()
    {
      if (boardViewModel.CommentsViewModel != null)
      {
        var reviewVM = boardViewModel.CommentsViewModel.ReviewViewModel;
        // A review is marked read only when its pane is visible and the review is expanded.
        if (reviewVM != null && IsCurrentReviewVisible && reviewVM.IsExpanded)
          reviewVM.IsRead = true;
      }
    }

    #endregion Private methods

    #region Event handlers

    private void LayoutOptionsOnChange(object sender, EventArgs eventArgs)
    {
      UpdateLayout();
    }

    private void FilterOptionsOnChange(object sender, EventArgs eventArgs)
    {
      UpdateLayout();
    }

    /// <summary>
    /// These setters are the callbacks each SizeSlot uses to persist a user-adjusted size to the
    /// layout options.
    /// </summary>
    private void StoreReviewListHorizontalSize(double value)
    {
      LayoutOptions.ReviewListHorizontalSize = value;
    }

    private void StoreReviewListMixedSize(double value)
    {
      LayoutOptions.ReviewListMixedSize = value;
    }

    private void StoreReviewHorizontalSize(double value)
    {
      LayoutOptions.ReviewHorizontalSize = value;
    }

    #endregion Event handlers

    #region Types

    /// <summary>
    /// Holds one splitter size, snapping user input to allowed values and writing it back to the
    /// options through the setter callback.
    /// </summary>
    private sealed class SizeSlot
    {
      private readonly LayoutViewModel owner;
      private readonly string property;
      private readonly SizeValues values;
      private readonly double middlePoint;
      private readonly Action<double> sizeSetter;
      private double size;

      public SizeSlot(LayoutViewModel owner, string property, SizeValues values, Action<double> sizeSetter)
      {
        this.owner = owner;
        this.property = property;
        this.values = values;
        // Halfway between the collapsed and minimum sizes, for example collapsed 0 and minimum 100
        // give 50.
        middlePoint = (values.MinValue - values.CollapsedValue) / 2 + values.CollapsedValue;
        this.sizeSetter = sizeSetter;
        size = values.DefaultValue;
      }

      public double GetSize()
      {
        return size;
      }

      /// <summary>
      /// Clamps into [CollapsedValue, MaxValue], then snaps: with collapsed 0, min 100, max 500, an
      /// input of 30 becomes 0, 70 becomes 100, 600 becomes 500 and 200 stays 200.
      /// </summary>
      public void SetSize(double value)
      {
        // An equal value is ignored, so nothing is stored or raised.
        if (size == value)
          return;

        size = value;

        var adjusted = Math.Min(values.MaxValue, Math.Max(value, values.CollapsedValue));
        if (size < middlePoint)
        {
          adjusted = values.CollapsedValue;
        }
        else
        {
          if (size >= middlePoint && size < values.MinValue)
          {
            adjusted = values.MinValue;
          }
        }

        // A notification is raised only when snapping changed the requested value, so the view
        // moves to the adjusted size; the setter is called either way.
        var changed = size != adjusted;
        size = adjusted;
        if (sizeSetter != null)
          sizeSetter(adjusted);
        if (changed)
          owner.OnPropertyChanged(property);
      }

      /// <summary>
      /// Takes the option value as is, without clamping, and does not call the setter, so nothing
      /// is written back to the options.
      /// </summary>
      public void SyncSize(double value)
      {
        if (size == value)
          return;

        size = value;
        owner.OnPropertyChanged(property);
      }
    }
    #endregion Types
  }
}
