/*
 * Adapts ICommentHighlighter to ReviewMarkerTaggerProvider, passing the file path and the comment
 * id or action through unchanged, with no logic of its own.
 */
using System;

namespace Devart.ReviewAssistant {
  public class VsCommentHighlighter: ICommentHighlighter {
    #region	ICommentHighlighter Members

    public void HighlightComment(string filePath, Guid commentId) {
      ReviewMarkerTaggerProvider.NotifyEditorWhenOpen(filePath, commentId);
    }

    public void PerformCustomAction(string filePath, Action action) {
      ReviewMarkerTaggerProvider.RunWhenFileOpen(filePath, action);
    }

    #endregion
  }
}
