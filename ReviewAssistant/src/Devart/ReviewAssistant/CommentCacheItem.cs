namespace Devart.ReviewAssistant
{
  using System;

  /// <summary>
  /// Comment cache item.
  /// </summary>
  public class CommentCacheItem
  {
    /// <summary>
    /// Initializes a new instance of the CommentCacheItem class.
    /// </summary>
    /// <param name="commentId">Comment id.</param>
    /// <param name="span">Text span.</param>
    public CommentCacheItem(Guid commentId, TextSpan span)
    {
      // Both values are set only here, because the setters are private. Nothing checks the span
      // for null.
      this.CommentId = commentId;
      this.Span = span;
    }

    /// <summary>
    /// Gets comment id.
    /// </summary>
    public Guid CommentId { get; private set; }

    /// <summary>
    /// Gets text span.
    /// </summary>
    public TextSpan Span { get; private set; }
  }
}
