namespace Devart.ReviewAssistant
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using Devart.ReviewAssistant.Models;
  using Devart.ReviewAssistant.View;
  using Microsoft.VisualStudio.Text.Editor;

  /// <summary>
  /// The marker of one line of an editor view: the comments on that line, shown by MarkersManager
  /// as one MarkerUICompound (a marker button with a popup listing them) at the viewport's right
  /// edge.
  /// </summary>
  public sealed class CommentsMarker
  {
    private readonly MarkersManager manager;
    private readonly List<Comment> comments = new List<Comment>();
    private readonly MarkerTextView editorTextView;
    private FrameworkElement commentMarkerControl;

    public CommentsMarker(MarkersManager manager, IWpfTextView view)
    {
      this.manager = manager;
      this.editorTextView = new MarkerTextView(manager);
    }

    public List<Comment> Comments
    {
      get { return this.comments; }
    }

    /// <summary>
    /// The line the marker stands on: the start line of its first comment's span.
    /// </summary>
    public int LineNumber
    {
      get { return this.manager.GetCommentSpan(this.comments[0].Id).StartPosition.LineIndex; }
    }

    /// <summary>
    /// The marker's control, built over the comments the marker has when it is first drawn.
    /// </summary>
    public FrameworkElement CommentMarkerControl
    {
      get
      {
        if (this.commentMarkerControl == null)
        {
          this.commentMarkerControl = new MarkerUICompound(this, this.comments.Select(c => new CommentViewModel(c, false)).ToArray());
        }

        return this.commentMarkerControl;
      }
    }

    /// <summary>
    /// The view the marker's control highlights comments in.
    /// </summary>
    public MarkerTextView EditorTextView
    {
      get { return this.editorTextView; }
    }

    /// <summary>
    /// Called after a comment joined the marker: the control is built again on the next drawing,
    /// so its icon and popup take in the comment.
    /// </summary>
    public void UpdateZOrder()
    {
      this.commentMarkerControl = null;
    }

    /// <summary>
    /// The editor view of a marker, as the marker's control sees it.
    /// </summary>
    public sealed class MarkerTextView
    {
      private readonly MarkerLayer adornmentLayer;

      internal MarkerTextView(MarkersManager manager)
      {
        this.adornmentLayer = new MarkerLayer(manager);
      }

      public MarkerLayer AdornmentLayer
      {
        get { return this.adornmentLayer; }
      }
    }

    /// <summary>
    /// Highlights a comment's span in the view (MarkerAdornment) while the mouse is over its
    /// marker or popup item.
    /// </summary>
    public sealed class MarkerLayer
    {
      private readonly MarkersManager manager;

      internal MarkerLayer(MarkersManager manager)
      {
        this.manager = manager;
      }

      public void HighlightCommentItem(Guid commentId, bool animate)
      {
        this.manager.ApplyCommentMarker(commentId, animate);
      }

      public void StopCommentItemHighlighting()
      {
        this.manager.RedrawAdornment();
      }
    }
  }
}
