/*
 * Shows one comment as a row of the marker popup. The details button displays the comment as plain
 * text, and hovering the row highlights that comment in the editor through the marker's adornment
 * layer. The details click handler looks the comment up again by id in its entity context's
 * comment collection and passes it to EventAggregator.ToComment. A DataContext that is not a
 * CommentViewModel does nothing.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Store;
using Devart.Common;

namespace Devart.ReviewAssistant.View {
  /// <summary>
  /// Interaction logic for MarkerUiItem.xaml
  /// </summary>
  public partial class MarkerUIItem: DisposableControl {
    private readonly CommentsMarker marker;
    private CommentViewModel comment;

    public MarkerUIItem(CommentViewModel comment, CommentsMarker marker) {
      this.comment = comment;
      this.marker = marker;

      // A null marker is rejected before any UI is created, since both hover handlers dereference
      // it.
      if (marker == null) {
        throw new ArgumentNullException("marker");
      }

      InitializeComponent();

      DataContext = comment;

      DetailsButton.Content = TextHelper.GetPlainText(comment.Text, true);

      MouseEnter += MarkerUIItem_MouseEnter;
      MouseLeave += MarkerUIItem_MouseLeave;
    }

    internal void HideMarkerDetails() {
      this.marker.EditorTextView.AdornmentLayer.StopCommentItemHighlighting();
    }

    internal void ShowMarkerDetails() {
      this.marker.EditorTextView.AdornmentLayer.HighlightCommentItem(this.comment.Editable.Id, false);
    }

    private void MarkerUIItem_MouseLeave(object sender, MouseEventArgs e) {
      HideMarkerDetails();
    }

    private void MarkerUIItem_MouseEnter(object sender, MouseEventArgs e) {
      ShowMarkerDetails();
    }

    private void ButtonDetails_Click(object sender, RoutedEventArgs e) {
      CommentViewModel commentVM = base.DataContext as CommentViewModel;
      if (commentVM != null) {
        EventAggregator.Instance.ToComment(commentVM.Entity.Context.Comments.GetItemById(commentVM.Entity.Id));
      }
    }
  }
}
