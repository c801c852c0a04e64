namespace Devart.ReviewAssistant
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Threading;
  using Devart.ReviewAssistant.Common;
  using Microsoft.VisualStudio.Text;
  using Microsoft.VisualStudio.Text.Editor;
  using Microsoft.VisualStudio.Text.Tagging;

  /// <summary>
  /// The tagger of one editor view (made by ReviewMarkerTaggerProvider): marks the span of the
  /// comment being highlighted with a ReviewMarkerTag of the comment's style, until Unhighlight.
  /// </summary>
  public sealed class MarkerAdornment : ITagger<TextMarkerTag>
  {
    private readonly ITextBuffer buffer;
    private ITrackingSpan highlightedSpan;
    private string highlightStyle;

    /// <summary>
    /// The view is the one the tagger is cached for; the marks are made over the buffer.
    /// </summary>
    public MarkerAdornment(ITextView view, ITextBuffer buffer)
    {
      this.buffer = buffer;
    }

    public event EventHandler<SnapshotSpanEventArgs> TagsChanged;

    public ITextBuffer GetTextBuffer()
    {
      return this.buffer;
    }

    /// <summary>
    /// Marks the span with the marker type given by style (one of Style's names). The span's end
    /// column is inclusive, so the character under it is marked too; positions past the text are
    /// pulled back to its end.
    /// </summary>
    public void PrepareToHighlight(TextSpan span, string style)
    {
      ITextSnapshot snapshot = this.buffer.CurrentSnapshot;
      int start = ToPosition(snapshot, span.StartPosition, 0);
      int end = Math.Max(start, ToPosition(snapshot, span.EndPosition, 1));

      this.highlightedSpan = snapshot.CreateTrackingSpan(Span.FromBounds(start, end), SpanTrackingMode.EdgeExclusive);
      this.highlightStyle = style;
      this.RaiseTagsChanged(snapshot);
    }

    /// <summary>
    /// Takes the mark away. MarkersManager calls this from its timer thread, so the change is
    /// passed to the editor on the UI thread.
    /// </summary>
    public void Unhighlight()
    {
      SafeInvoker.BeginInvoke(
        (Action)(() =>
          {
            if (this.highlightedSpan != null)
            {
              this.highlightedSpan = null;
              this.RaiseTagsChanged(this.buffer.CurrentSnapshot);
            }
          }),
        DispatcherPriority.Normal);
    }

    public IEnumerable<ITagSpan<TextMarkerTag>> GetTags(NormalizedSnapshotSpanCollection spans)
    {
      ITrackingSpan trackingSpan = this.highlightedSpan;
      if (trackingSpan == null || spans.Count == 0)
      {
        yield break;
      }

      SnapshotSpan span = trackingSpan.GetSpan(spans[0].Snapshot);
      if (spans.IntersectsWith(new NormalizedSnapshotSpanCollection(span)))
      {
        yield return new TagSpan<TextMarkerTag>(span, new ReviewMarkerTag(this.highlightStyle));
      }
    }

    private static int ToPosition(ITextSnapshot snapshot, TextPosition position, int columnShift)
    {
      int lineIndex = Math.Max(0, Math.Min(snapshot.LineCount - 1, position.LineIndex));
      ITextSnapshotLine line = snapshot.GetLineFromLineNumber(lineIndex);
      long column = Math.Max(0L, (long)position.ColumnIndex + columnShift);
      return line.Start.Position + (int)Math.Min(line.Length, column);
    }

    private void RaiseTagsChanged(ITextSnapshot snapshot)
    {
      if (this.TagsChanged != null)
      {
        this.TagsChanged(this, new SnapshotSpanEventArgs(new SnapshotSpan(snapshot, 0, snapshot.Length)));
      }
    }
  }
}
