/*
 * Keeps the review-comment markers of one WPF text view in step with the comment storage and with
 * the text being edited. The constructor subscribes to view, buffer, running document table and
 * storage events and then calls Load. Load has PositionResolver build commentPositions (comment id
 * to span) and makes one CommentsMarker per line that holds comments. DoUpdateGlyphs then draws
 * the markers of the visible lines at the right edge of the viewport. Edits either shift the spans
 * in place or reload the whole file, and undoManager.Cache, keyed by reiterated snapshot version,
 * puts earlier spans back when the text returns to a cached version. A bulk-load counter holds
 * back redraws until the outermost load ends, and DoWhenClosed removes the subscriptions.
 */
namespace Devart.ReviewAssistant
{
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.VisualStudio.Text;
    using Microsoft.VisualStudio.Text.Editor;
    using Microsoft.VisualStudio.Text.Formatting;
    using Microsoft.VisualStudio.Text.Projection;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using Devart.Common;
    using Devart.ReviewAssistant.Common;
    using Devart.ReviewAssistant.Models;
    using Devart.ReviewAssistant.Store;

    /// <summary>
    /// Implements the running document table event interfaces only so it can react to saves of its
    /// own document; every other callback just returns S_OK.
    /// </summary>
    public class MarkersManager : IVsRunningDocTableEvents, IVsRunningDocTableEvents2, IVsRunningDocTableEvents3
    {
        private readonly IWpfTextView textView;
        private readonly IAdornmentLayer adornmentLayer;
        private readonly List<CommentsMarker> commentsMarkers;
        private readonly UndoManager undoManager;
        /// <summary>
        /// May be null, in which case FilePath is empty and Load stops after building an empty-file
        /// map.
        /// </summary>
        private ITextDocument textDocument;
        /// <summary>
        /// Gap between the marker and the right edge of the viewport: 2 normally and 14 when
        /// IsCodeCompareFrame accepts the frame, reset on each redraw.
        /// </summary>
        private int adornmentElementWidth;
        /// <summary>
        /// Its keys decide which storage comments count as being in this file. PrepareCommentsMap
        /// replaces the whole map, while SetCommentSpan only updates ids that are already present.
        /// </summary>
        private Dictionary<Guid, TextSpan> commentPositions;
        /// <summary>
        /// The path the view was last registered under in EditorServices; OnAfterSave compares it
        /// with FilePath to detect a save under a new name.
        /// </summary>
        private string lastFilePath;
        /// <summary>
        /// Nesting depth of bulk loads; while it is above zero DoUpdateGlyphs returns without
        /// drawing.
        /// </summary>
        private int loadRefCount;
        /// <summary>
        /// Cookie from AdviseRunningDocTableEvents, kept so that DoWhenClosed can unadvise.
        /// </summary>
        private uint runningDocTableCookie;
        private IVsRunningDocumentTable runningDocTable;
        private bool isFilePathLookedUp;
        private FileItemPath fileItemPath;
        /// <summary>
        /// Project id handed to the file lookup; taken from the last found repository or from the
        /// current project.
        /// </summary>
        private Guid lookoutProjectId;
        /// <summary>
        /// At most one unhighlight timer thread runs at a time. The field is volatile because the
        /// background thread clears it.
        /// </summary>
        private volatile Thread loadThread;

        public MarkersManager(IServiceProvider serviceProvider, IWpfTextView view)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException(Name.serviceProvider);
            }

            if (view == null)
            {
                throw new ArgumentNullException(Name.view);
            }

            this.textView = view;

            // Get the adornment layer of the wpfTextView and cache it.
            this.adornmentLayer = this.textView.GetAdornmentLayer(AdornmentLayerTag.Comments);
            this.commentsMarkers = new List<CommentsMarker>();
            this.loadRefCount = 0;

            // FilePath, used on the following lines, reads this document, so it has to be set
            // first.
            this.textDocument = VsDocumentUtils.GetDocumentFromWpfView(view);
            this.lastFilePath = this.FilePath;
            this.undoManager = new UndoManager();

            // Must exist before Load, because PrepareCommentsMap passes the current map to the
            // resolver.
            this.commentPositions = new Dictionary<Guid, TextSpan>();

            this.TextView.ViewportHeightChanged += this.OnViewportUpdated;
            this.TextView.ViewportWidthChanged += this.OnViewportUpdated;
            this.TextView.Closed += this.OnClosed;
            this.TextView.LayoutChanged += this.OnLayoutChanged;
            this.TextView.TextBuffer.Changed += this.OnTextBufferChanged;
            this.TextView.GotAggregateFocus += this.TextViewGotAggregateFocus;

            // Registers the view under its path; OnAfterSave and DoWhenClosed remove the same key.
            EditorServices.Instance.Add(this.FilePath, this.TextView);

            this.runningDocTable = (IVsRunningDocumentTable)serviceProvider.GetService(typeof(SVsRunningDocumentTable));
            // A failed advise throws, so construction fails before any comments are loaded.
            ErrorHandler.ThrowOnFailure(this.runningDocTable.AdviseRunningDocTableEvents(this, out this.runningDocTableCookie));

            Storage.Instance.Comments.Changed.AddHandler(this, this.OnCommentsChanged);
            Storage.Instance.Updated.AddHandler(this, this.OnStorageUpdated);
            EventAggregator.Instance.NavigateToEditor += this.OnNavigatedToEditor;
            Storage.Instance.CurrentProjectChanged += this.OnCurrentProjectChanged;

            // Runs last, once every handler is attached, to build the first positions and markers.
            this.Load();
        }

        private IWpfTextView TextView
        {
            get { return this.textView; }
        }

        private IAdornmentLayer AdornmentLayer
        {
            get { return this.adornmentLayer; }
        }

        private ITextDocument TextDocument
        {
            get { return this.textDocument; }
        }

        private List<CommentsMarker> CommentsMarkers
        {
            get { return this.commentsMarkers; }
        }

        private string FilePath
        {
            get { return (this.TextDocument != null) ? this.TextDocument.FilePath : string.Empty; }
        }

        private bool InsideLoad
        {
            get { return this.loadRefCount != 0; }
        }

        /// <summary>
        /// Drops ids whose comment no longer exists in storage; the order follows the map's
        /// enumeration.
        /// </summary>
        private IList<Comment> GetCommentsFromFile()
        {
            List<Comment> comments = new List<Comment>();
            foreach (KeyValuePair<Guid, TextSpan> item in this.commentPositions)
            {
                Comment comment = Storage.Instance.Comments.GetItemById(item.Key);
                if (comment != null)
                {
                    comments.Add(comment);
                }
            }

            return comments;
        }

        /// <summary>
        /// Same lookup keyed by id; OnTextBufferChanged takes it before the edit is processed.
        /// </summary>
        private IDictionary<Guid, Comment> GetCommentDictionaryFromFile()
        {
            Dictionary<Guid, Comment> comments = new Dictionary<Guid, Comment>();
            foreach (KeyValuePair<Guid, TextSpan> item in this.commentPositions)
            {
                Comment comment = Storage.Instance.Comments.GetItemById(item.Key);
                if (comment != null)
                {
                    comments.Add(item.Key, comment);
                }
            }

            return comments;
        }

        /// <summary>
        /// The file lookup runs once and its result, even null, is reused until isFilePathLookedUp is
        /// cleared by a save under a new name, a storage update or a project change.
        /// </summary>
        private FileItemPath GetCurrentFilePath()
        {
            if (!this.isFilePathLookedUp)
            {
                this.isFilePathLookedUp = true;

                this.fileItemPath = FileItemPathService.Instance.GetFileItemPath(this.lookoutProjectId, this.FilePath, true);
                if (this.fileItemPath != null)
                {
                    // Remembers the repository's project, so a later lookup after a reset starts
                    // from it.
                    this.lookoutProjectId = this.fileItemPath.Repository.ProjectId;
                }
            }

            return this.fileItemPath;
        }

        /// <summary>
        /// The table raises this for every document, so only a save of this view's own path is
        /// handled.
        /// </summary>
        public int OnAfterSave(uint docCookie)
        {
            string path = GetDocumentPath(docCookie);
            if (!string.IsNullOrEmpty(path) && path == this.FilePath)
            {
                // A path that differs from lastFilePath means the document was saved under a new
                // name: the view is re-registered, the file lookup is forced again and everything
                // is reloaded.
                if (this.lastFilePath != this.FilePath)
                {
                    EditorServices.Instance.Remove(this.lastFilePath);
                    EditorServices.Instance.Add(this.FilePath, this.TextView);
                    this.lastFilePath = this.FilePath;

                    this.isFilePathLookedUp = false;

                    this.Load();
                }
                else
                {
                    // On a plain save the current spans are handed to PositionResolver together
                    // with the saved text. The second GetCurrentFilePath call returns the cached
                    // result.
                    if (this.GetCurrentFilePath() != null)
                    {
                        PositionResolver.Instance.SetCommentPositions(this.GetCurrentFilePath(), VsDocumentUtils.GetTextArrayFromSnapshot(this.TextView.TextSnapshot), this.commentPositions);
                    }
                }
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Defect border only for open defects. A defect comment whose status is Fixed gets the
        /// resolved border, and a Closed defect gets the plain one.
        /// </summary>
        public string GetCommentTagBorderStyle(Comment comment)
        {
            if (comment.HasDefect && comment.Status == CommentStatus.Open)
            {
                return Style.defectCommentBorder;
            }

            if (comment.Status == CommentStatus.Fixed)
            {
                return Style.resolvedCommentBorder;
            }

            return Style.commentBorder;
        }

        /// <summary>
        /// These table callbacks are required by the interfaces and do nothing.
        /// </summary>
        public int OnAfterAttributeChange(uint docCookie, uint grfAttribs)
        {
            return VSConstants.S_OK;
        }

        public int OnAfterAttributeChangeEx(uint docCookie, uint grfAttribs, IVsHierarchy pHierOld, uint itemidOld, string pszMkDocumentOld, IVsHierarchy pHierNew, uint itemidNew, string pszMkDocumentNew)
        {
            return VSConstants.S_OK;
        }

        public int OnAfterDocumentWindowHide(uint docCookie, IVsWindowFrame pFrame)
        {
            return VSConstants.S_OK;
        }

        public int OnAfterFirstDocumentLock(uint docCookie, uint dwRDTLockType, uint dwReadLocksRemaining, uint dwEditLocksRemaining)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeDocumentWindowShow(uint docCookie, int fFirstShow, IVsWindowFrame pFrame)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeLastDocumentUnlock(uint docCookie, uint dwRDTLockType, uint dwReadLocksRemaining, uint dwEditLocksRemaining)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeSave(uint docCookie)
        {
            return VSConstants.S_OK;
        }

        internal void RefreshCommentMarker(Guid commentId)
        {
            this.ApplyCommentMarker(commentId, true);
        }

        /// <summary>
        /// Does nothing for comments missing from storage or for a view that
        /// IsTextViewInsideProjection accepts. An id not in the map is highlighted at
        /// GetCommentSpan's fallback span.
        /// </summary>
        internal void ApplyCommentMarker(Guid commentId, bool needAnimate)
        {
            var comment = Storage.Instance.Comments.GetItemById(commentId);
            if (comment == null)
            {
                return;
            }

            if (this.IsTextViewInsideProjection())
            {
                return;
            }

            var style = this.GetCommentTagBorderStyle(comment);
            var commentPosition = this.GetCommentSpan(commentId);

            var vw = ReviewMarkerTaggerProvider.GetTagger(this.textView);
            if (vw != null)
            {
                vw.PrepareToHighlight(commentPosition, style);

                if (needAnimate)
                {
                    // Only one timer thread exists at a time. A highlight made while one is
                    // pending gets no timer of its own: if the first starts at 0 s and a second
                    // comes at 2 s, both are cleared at 3 s.
                    if (this.loadThread == null)
                    {
                        this.loadThread = new Thread(
                            () =>
                        {
                            try
                            {
                                Thread.Sleep(3000);
                                // Unhighlight is called from this background thread after three
                                // seconds.
                                vw.Unhighlight();
                            }
                            catch (Exception ex)
                            {
                                Tracer.WriteError(ex);
                            }
                            finally
                            {
                                // Clearing the field in finally lets the next animated highlight
                                // start a new thread even after an error.
                                this.loadThread = null;
                            }
                        });
                        // A background thread does not keep the process alive while it sleeps.
                        this.loadThread.IsBackground = true;
                        this.loadThread.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Only clears the tagger's highlight; it does not touch the adornment layer.
        /// </summary>
        internal void RedrawAdornment()
        {
            var vw = ReviewMarkerTaggerProvider.GetTagger(this.textView);
            if (vw != null)
            {
                vw.Unhighlight();
            }
        }

        /// <summary>
        /// Ids not in the map get a span built from 0 rather than null.
        /// </summary>
        internal TextSpan GetCommentSpan(Guid commentId)
        {
            TextSpan position;
            if (this.commentPositions.TryGetValue(commentId, out position))
            {
                return position;
            }

            return new TextSpan(0);
        }

        /// <summary>
        /// Never adds an id, so positions can only appear in the map through PrepareCommentsMap.
        /// </summary>
        internal void SetCommentSpan(Guid commentId, TextSpan position)
        {
            if (this.commentPositions.ContainsKey(commentId))
            {
                this.commentPositions[commentId] = position;
            }
        }

        /// <summary>
        /// True only for a projection buffer with at least two sources, whose first two share a
        /// content type, and whose view has a property key whose text contains "SnapshotMap". Such
        /// views get no highlight.
        /// </summary>
        private bool IsTextViewInsideProjection()
        {
            var projectionBuffer = this.TextView.TextBuffer as IProjectionBuffer;
            return (projectionBuffer != null
                    && projectionBuffer.SourceBuffers.Count > 1
                    && projectionBuffer.SourceBuffers[0].ContentType == projectionBuffer.SourceBuffers[1].ContentType
                    && this.TextView.Properties != null
                    && this.TextView.Properties.PropertyList.Any(kv => kv.Key != null && kv.Key.ToString().Contains("SnapshotMap")));
        }

        /// <summary>
        /// Marks this view as active; DoWhenClosed marks it inactive.
        /// </summary>
        private void TextViewGotAggregateFocus(object sender, EventArgs e)
        {
            EditorServices.Instance.SetActiveView(this.TextView, true);
        }

        /// <summary>
        /// If CurrentProject is null, the previous lookoutProjectId is kept for the new lookup.
        /// </summary>
        private void OnCurrentProjectChanged(object sender, EventArgs e)
        {
            this.isFilePathLookedUp = false;
            var project = Storage.Instance.CurrentProject;
            if (project != null)
            {
                this.lookoutProjectId = project.Id;
            }

            this.Load();
        }

        /// <summary>
        /// Load, for example, raises the count to 1, and every CreateMarker inside it calls
        /// UpdateGlyphs, which returns at once. EndBulkLoad brings the count back to 0 and redraws
        /// a single time.
        /// </summary>
        private void BeginBulkLoad()
        {
            this.loadRefCount++;
        }

        private void EndBulkLoad()
        {
            this.loadRefCount--;

            if (!this.InsideLoad)
            {
                this.UpdateGlyphs();
            }
        }

        /// <summary>
        /// Passing no previous snapshot makes PrepareCommentsMap ask for formatting.
        /// </summary>
        private void Load()
        {
            this.Load(this.TextView.TextSnapshot, null);
        }

        private void Load(ITextSnapshot snapshot, ITextSnapshot previousSnapshot)
        {
            // The map is rebuilt even when FilePath is empty, so an unnamed document ends up with
            // whatever the resolver returns.
            this.PrepareCommentsMap(VsDocumentUtils.GetTextArrayFromSnapshot(snapshot), previousSnapshot == null);

            if (string.IsNullOrEmpty(this.FilePath))
            {
                return;
            }

            this.BeginBulkLoad();
            try
            {
                // Cleared inside the bulk load, so the view does not redraw until every marker has
                // been rebuilt.
                this.ClearMarkers();

                List<CommentCacheItem> cache = new List<CommentCacheItem>();
                foreach (Comment item in this.GetCommentsFromFile())
                {
                    this.CreateMarker(item);
                    cache.Add(new CommentCacheItem(item.Id, this.GetCommentSpan(item.Id)));
                }

                // Overwrites any entry for this version. When the buffer later returns to the same
                // reiterated version, OnTextBufferChanged puts these spans back.
                this.undoManager.Cache[snapshot.Version.ReiteratedVersionNumber] = cache;
            }
            finally
            {
                this.EndBulkLoad();
            }
        }

        private void DoUpdateGlyphs()
        {
            if (this.InsideLoad ||
                this.TextView == null ||
                this.AdornmentLayer == null)
            {
                return;
            }

            // Removal comes before the remaining null checks, so the old markers disappear even
            // when nothing can be drawn.
            this.AdornmentLayer.RemoveAllAdornments();

            if (this.TextDocument == null || this.TextView.TextSnapshot == null || this.TextView.TextViewLines == null)
            {
                return;
            }

            this.adornmentElementWidth = 2;

            // Determine which lines are within the viewport.
            // Create the visuals for those lines.
            if (this.CommentsMarkers.Count == 0)
            {
                return;
            }

            // Groups markers by line so that each text line is drawn from one list.
            Dictionary<int, List<CommentsMarker>> commentLines = new Dictionary<int, List<CommentsMarker>>();
            foreach (CommentsMarker item in this.CommentsMarkers)
            {
                List<CommentsMarker> lineGlyphs;
                if (!commentLines.TryGetValue(item.LineNumber, out lineGlyphs))
                {
                    lineGlyphs = new List<CommentsMarker>();
                    commentLines.Add(item.LineNumber, lineGlyphs);
                }

                lineGlyphs.Add(item);
            }

            IWpfTextViewLine firstLine = this.TextView.TextViewLines.FirstVisibleLine;
            IWpfTextViewLine lastLine = this.TextView.TextViewLines.LastVisibleLine;

            if (firstLine == null)
            {
                return;
            }

            IVsWindowFrame frame = VsDocumentUtils.GetDocumentFrame(this.textDocument.FilePath);
            if (VsDocumentUtils.IsCodeCompareFrame(frame))
            {
                this.adornmentElementWidth = 14;
            }

            int startLineNumber = this.TextView.TextSnapshot.GetLineNumberFromPosition(firstLine.Start);
            // Only the sign of the first visible line number is checked; the loop below walks the
            // formatted lines from the first one.
            if (startLineNumber >= 0)
            {
                for (int i = 0; i < this.TextView.TextViewLines.Count; i++)
                {
                    IWpfTextViewLine line = this.TextView.TextViewLines[i];
                    int lineIndex = this.TextView.TextSnapshot.GetLineNumberFromPosition(line.Start.Position);

                    List<CommentsMarker> lineGlyphs;
                    if (commentLines.TryGetValue(lineIndex, out lineGlyphs))
                    {
                        foreach (CommentsMarker glyph in lineGlyphs)
                        {
                            this.CreateVisual(glyph, line);
                        }

                        // Removing the line once it is drawn means a wrapped line, whose later
                        // view lines map to the same line number, gets its markers only once. Once
                        // the map is empty the loop stops early.
                        commentLines.Remove(lineIndex);
                        if (commentLines.Count == 0)
                        {
                            break;
                        }
                    }

                    // Formatted lines below the last visible one are not looked at.
                    if (line == lastLine)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Without a file lookup result the map becomes empty, so no markers are built. Otherwise
        /// the resolver takes the current map and the text and returns a replacement.
        /// </summary>
        private void PrepareCommentsMap(string[] lines, bool needFormat)
        {
            if (this.GetCurrentFilePath() == null)
            {
                this.commentPositions = new Dictionary<Guid, TextSpan>();
            }
            else
            {
                this.commentPositions = PositionResolver.Instance.GetCommentsWithPositions(this.GetCurrentFilePath(), lines, this.commentPositions, needFormat);
            }
        }

        private void CreateVisual(CommentsMarker marker, IWpfTextViewLine line)
        {
            // With ViewportRight 800, a control width of 12 and a gap of 2, Left is 786; Top
            // follows the text line.
            Canvas.SetLeft(marker.CommentMarkerControl, this.TextView.ViewportRight - marker.CommentMarkerControl.Width - this.adornmentElementWidth);
            Canvas.SetTop(marker.CommentMarkerControl, line.Top);

            this.AdornmentLayer.AddAdornment(AdornmentPositioningBehavior.ViewportRelative, null, marker, marker.CommentMarkerControl, null);
        }

        private void CreateMarker(Comment comment)
        {
            if (comment == null)
            {
                throw new ArgumentNullException(Name.comment);
            }

            // Closed comments get a marker only while the filter shows the archive.
            if (comment.Status == CommentStatus.Closed)
            {
                DataFilterType filter = ReviewAssistantOptions.Instance.FilterOptions.FilterType;
                if (filter != DataFilterType.AllClosed && filter != DataFilterType.MyClosed && filter != DataFilterType.RecentlyClosed)
                {
                    return;
                }
            }

            TextSpan span = this.GetCommentSpan(comment.Id);
            // GetCommentSpan never returns null, so in practice the line index check below is the
            // one that skips a comment.
            if (span == null)
            {
                return;
            }

            int line = span.StartPosition.LineIndex;
            if (line < 0)
            {
                return;
            }

            // Keeps one marker per line: a comment on a line that already has a marker joins it
            // and updates its z-order.
            foreach (CommentsMarker marker in this.CommentsMarkers)
            {
                if (marker.LineNumber == line)
                {
                    marker.Comments.Add(comment);
                    marker.UpdateZOrder();
                    this.UpdateGlyphs();
                    return;
                }
            }

            CommentsMarker commentsMarker = new CommentsMarker(this, this.textView);
            commentsMarker.Comments.Add(comment);
            this.CommentsMarkers.Add(commentsMarker);

            // Inside a bulk load this redraw is skipped, and EndBulkLoad does it once.
            this.UpdateGlyphs();
        }

        private void ClearMarkers()
        {
            this.CommentsMarkers.Clear();

            this.UpdateGlyphs();
        }

        /// <summary>
        /// Clamps the offset to the snapshot length and converts it to a line and column.
        /// </summary>
        private TextPosition ToTextPosition(ITextSnapshot snapshot, int pos)
        {
            if (pos > snapshot.Length)
            {
                pos = snapshot.Length;
            }

            ITextSnapshotLine line = snapshot.GetLineFromPosition(pos);

            int lineIndex = line.LineNumber;
            int offset = pos - line.Start.Position;

            // An offset past the line's text lies inside its line break. With a line "ab\r\n"
            // starting at 10, position 13 gives offset 3, which is more than 2, so it becomes
            // column 0 of the next line.
            if (offset > line.Length)
            {
                if (line.LineNumber < snapshot.LineCount)
                {
                    offset = 0;
                    lineIndex++;
                }
                else
                {
                    offset = line.Length;
                }
            }

            return new TextPosition(lineIndex, offset);
        }

        private int ToSnapshotPosition(ITextSnapshot snapshot, TextPosition position)
        {
            int line = Math.Min(snapshot.LineCount - 1, position.LineIndex);
            ITextSnapshotLine currentLine = snapshot.GetLineFromLineNumber(line);
            return currentLine.Start.Position + Math.Min(position.ColumnIndex, currentLine.Length);
        }

        private void AdjustCommentsPosition(ICollection<Guid> ids, TextContentChangedEventArgs e)
        {
            // Each span is mapped through e.Before once, then the changes in e.Changes are applied
            // from the last to the first, so every change still meets offsets that are valid in
            // its own old-text coordinates; the result is mapped through e.After once.
            // iterate over all comments, update their positions
            foreach (Guid id in ids)
            {
                TextSpan span = this.GetCommentSpan(id);

                int spanStart = this.ToSnapshotPosition(e.Before, span.StartPosition);
                int spanEnd = this.ToSnapshotPosition(e.Before, span.EndPosition);

                // A stored span whose end lies before its start is treated as zero-length at its
                // start.
                if (spanEnd < spanStart)
                {
                    spanEnd = spanStart;
                }

                foreach (ITextChange change in e.Changes.Reverse())
                {
                    int historyStart = change.OldPosition;
                    // OldEnd and the new end are exclusive, so one is subtracted to get the last
                    // touched character; the Max keeps a pure insertion (OldEnd equal to
                    // OldPosition) from ending before it starts.
                    int historyEnd = Math.Max(historyStart, change.OldEnd - 1);
                    int historyNewEnd = Math.Max(historyStart, historyStart + change.NewLength - 1);
                    int delta = change.Delta;

                    // An insertion exactly at the span start has historyEnd equal to spanStart and
                    // a positive delta, so the whole span moves. For a span 10..20, inserting 3
                    // characters at 5 gives 13..23.
                    if (historyEnd < spanStart || (historyEnd == spanStart && delta > 0))
                    {
                        // change is after span.start - just move span
                        spanStart += delta;
                        spanEnd += delta;
                    }
                    else // historyEnd >= spanStart
                    {
                        // Uses spanEnd + 1, so a change that begins right after the end still
                        // reaches the branches below. Typing at 21 for a span 10..20 therefore
                        // extends the end.
                        if (historyStart > spanEnd + 1)
                        {
                            continue; // insertion point is after comment end
                        }

                        if (historyStart <= spanStart)
                        {
                            if (historyEnd >= spanEnd)
                            {
                                // For a span 10..20, deleting 8..25 gives historyNewEnd 8, so the
                                // end becomes 8 and the start is then clamped to 8: a zero-length
                                // span at the point of deletion.
                                spanEnd = Math.Min(spanEnd, historyNewEnd); // change is over the comment - compress it
                            }
                            else
                            {
                                spanEnd += delta; // change is above end - move end
                            }
                        }
                        else if (historyEnd > spanEnd + 1)
                        {
                            spanEnd = Math.Min(spanEnd, historyNewEnd); // change is below start and over end - compress it
                        }
                        else
                        {
                            // For a span 10..20, deleting 12..15 (delta -3) falls here and gives
                            // 10..17.
                            spanEnd += delta; // change is above start and below end - move end
                        }

                        spanStart = Math.Min(spanStart, spanEnd); // now if start is over end (because of deleting) make it zero-length
                    }
                }

                TextPosition startPosition = this.ToTextPosition(e.After, spanStart);
                TextPosition endPosition = this.ToTextPosition(e.After, spanEnd);
                if (endPosition < startPosition)
                {
                    startPosition = endPosition; // compress it in the case where it's zero-length, but end pos moved after start pos
                }

                // Only changed spans are written back, and SetCommentSpan ignores ids not in the
                // map.
                if (startPosition != span.StartPosition
                    || endPosition != span.EndPosition)
                {
                    this.SetCommentSpan(id, new TextSpan(startPosition, endPosition));
                }
            }
        }

        /// <summary>
        /// Rebuilds the markers from the spans already in the map, without asking the resolver
        /// again, all inside one bulk load.
        /// </summary>
        private void ReloadFromComments(ICollection<Comment> comments)
        {
            this.BeginBulkLoad();
            try
            {
                this.ClearMarkers();

                foreach (Comment item in comments)
                {
                    this.CreateMarker(item);
                }
            }
            finally
            {
                this.EndBulkLoad();
            }
        }

        private void OnCommentsChanged(object sender, ItemChangesEventArgs<Comment> e)
        {
            // Any addition, removal or change reloads everything. Afterwards at most one added
            // comment that landed in this file is highlighted with animation.
            if (e.HasChanges(ItemChangeType.Added, ItemChangeType.Removed, ItemChangeType.Changed))
            {
                this.Load();
                foreach (ItemChange<Comment> item in e.Changes)
                {
                    if (item.ChangeType == ItemChangeType.Added && this.commentPositions.ContainsKey(item.Item.Id))
                    {
                        this.RefreshCommentMarker(item.Item.Id);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A storage update forces a new file lookup before reloading.
        /// </summary>
        private void OnStorageUpdated(object sender, EventArgs e)
        {
            this.isFilePathLookedUp = false;
            this.Load();
        }

        private void OnLayoutChanged(object sender, TextViewLayoutChangedEventArgs e)
        {
            this.UpdateGlyphs();
        }

        private void OnViewportUpdated(object sender, EventArgs e)
        {
            this.UpdateGlyphs();
        }

        private void UpdateGlyphs()
        {
            // Uses the raw form on purpose. GuardedOperation would raise the bulk-load count, so
            // DoUpdateGlyphs would skip drawing and EndBulkLoad would call UpdateGlyphs again,
            // with no end.
            this.RawGuardedOperation(Name.updateGlyphsMethod, this.DoUpdateGlyphs);
        }

        /// <summary>
        /// Errors are reported rather than thrown, and the single redraw happens in EndBulkLoad
        /// after the action.
        /// </summary>
        private void GuardedOperation(string guardedOperationName, Action action)
        {
            this.BeginBulkLoad();
            try
            {
                this.RawGuardedOperation(guardedOperationName, action);
            }
            finally
            {
                this.EndBulkLoad();
            }
        }

        private void RawGuardedOperation(string guardedOperationName, Action action)
        {
            // Catches everything and does not rethrow.
            try
            {
                action();
            }
            catch (Exception ex)
            {
                string ext = "unknown";
                Guid editorType = Guid.Empty;
                // Collecting these details may fail itself, for example with no document, in which
                // case "unknown" and an empty editor type are reported.
                try
                {
                    IVsWindowFrame frame = VsDocumentUtils.GetDocumentFrame(this.textDocument.FilePath);
                    ext = Path.GetExtension(this.textDocument.FilePath);
                    editorType = VsDocumentUtils.GetDocumentEditorTypeGuid(frame);
                }
                catch
                {
                }

                string message = string.Format("An error occurred while processing file with extension {0}. Editor type is {1}.", ext, editorType);
                ex = new InvalidOperationException(message, ex);

                // Without a registered provider the wrapped error is only traced.
                IOperationFailedProvider provider = GlobalServiceProvider.GetService<IOperationFailedProvider>();
                if (provider != null)
                {
                    provider.HandleException(ex, guardedOperationName);
                }
                else
                {
                    Tracer.WriteError(ex);
                }
            }
        }

        /// <summary>
        /// Runs when the new version already has a cache entry, for example after undo back to it.
        /// Cached spans are put back for comments that still exist, and stale cache entries are
        /// dropped.
        /// </summary>
        private void UpdatePositions(IDictionary<Guid, Comment> comments, TextContentChangedEventArgs e, IList<CommentCacheItem> cacheList)
        {
            List<Guid> removedComments;
            Dictionary<Guid, Comment> existingComments = new Dictionary<Guid, Comment>();

            // Despite its name, this list holds comments that have no cache entry. They are
            // shifted by the edit and then added to the cache.
            removedComments = new List<Guid>();
            List<CommentCacheItem> cacheToDelete = new List<CommentCacheItem>();
            foreach (CommentCacheItem cacheItem in cacheList)
            {
                Comment comment;
                if (comments.TryGetValue(cacheItem.CommentId, out comment))
                {
                    this.SetCommentSpan(cacheItem.CommentId, cacheItem.Span);
                    existingComments.Add(comment.Id, comment);
                }
                else
                {
                    cacheToDelete.Add(cacheItem);
                }
            }

            foreach (KeyValuePair<Guid, Comment> item in comments)
            {
                if (!existingComments.ContainsKey(item.Key))
                {
                    removedComments.Add(item.Key);
                }
            }

            foreach (CommentCacheItem item in cacheToDelete)
            {
                // cacheList is the very list stored in undoManager.Cache, so these removals and
                // the additions below change the cached entry itself.
                cacheList.Remove(item);
            }

            this.AdjustCommentsPosition(removedComments, e);

            foreach (Guid item in removedComments)
            {
                TextSpan span = this.GetCommentSpan(item);

                int lastLineAfter = e.After.LineCount;

                TextPosition textPosition = span.EndPosition;
                if (textPosition.LineIndex >= lastLineAfter)
                {
                    // An end line past the last line is moved to the last line and keeps its
                    // column.
                    span = new TextSpan(span.StartPosition, new TextPosition(lastLineAfter - 1, span.EndPosition.ColumnIndex));
                }

                // Any non-empty span collapses to its end point before it is cached.
                if (span.StartPosition < span.EndPosition)
                {
                    span = new TextSpan(span.EndPosition, span.EndPosition);
                }

                cacheList.Add(new CommentCacheItem(item, span));
            }

            this.ReloadFromComments(comments.Values);
        }

        /// <summary>
        /// Shifts every span for the edit and stores the result as the cache entry for the new
        /// version.
        /// </summary>
        private void UpdateManyChanges(IDictionary<Guid, Comment> comments, TextContentChangedEventArgs e)
        {
            // Refresh local comment positions.
            this.AdjustCommentsPosition(comments.Keys, e);
            List<CommentCacheItem> cacheList = new List<CommentCacheItem>();
            foreach (KeyValuePair<Guid, Comment> item in comments)
            {
                cacheList.Add(new CommentCacheItem(item.Key, this.GetCommentSpan(item.Key)));
            }

            // Add cannot meet an existing key here, because this path runs only when
            // OnTextBufferChanged found no entry for the version.
            this.undoManager.Cache.Add(e.AfterVersion.ReiteratedVersionNumber, cacheList);
            this.ReloadFromComments(comments.Values);
        }

        private void OnTextBufferChanged(object sender, TextContentChangedEventArgs e)
        {
            // Taken before the guarded operation, from the spans as they were before this edit.
            IDictionary<Guid, Comment> comments = this.GetCommentDictionaryFromFile();

            this.GuardedOperation(Name.textBufferChangedMethod,
                delegate
                {
                    // It's really good point to determine if file is reverted and update comments properly
                    List<CommentCacheItem> cacheList;
                    // The editor gives a snapshot reached again through undo the same reiterated
                    // version number, so a hit means earlier spans are known for this text.
                    this.undoManager.Cache.TryGetValue(e.AfterVersion.ReiteratedVersionNumber, out cacheList);

                    if (cacheList != null)
                    {
                        this.UpdatePositions(comments, e, cacheList);
                    }
                    else
                    {
                        // Reloads for a single change that replaces the whole text, or that
                        // replaces more than 5 characters and more than two thirds of the old
                        // text. With 300 characters, an OldLength of 250 reloads because 250 is
                        // above 200, while 150 only shifts the spans.
                        bool needReload = e.Changes.Count == 1
                                      && (e.Changes[0].OldLength == e.Before.Length || e.Changes[0].OldLength > 5 && e.Changes[0].OldLength > e.Before.Length * 2 / 3);
                        if (needReload)
                        {
                            // Passing the previous snapshot makes PrepareCommentsMap skip
                            // formatting.
                            this.Load(e.After, e.Before);
                        }
                        else
                        {
                            this.UpdateManyChanges(comments, e);
                        }
                    }
                });
        }

        private void OnClosed(object sender, EventArgs e)
        {
            // Teardown runs as a guarded bulk operation, so failures are reported and the markers
            // are redrawn, now with none left, only at the end.
            GuardedOperation(
                Name.onTextViewClosedMethod,
                () => { this.DoWhenClosed(); });
        }

        private void OnNavigatedToEditor(object sender, ParamEventArgs<CommentNavigationParams> e)
        {
            Guid commentId = e.Param.CommentId;
            string path = e.Param.FilePath;
            TextSpan position;
            // Responds only when the requested path is this file and the comment has a known
            // position.
            if (PathHelper.PathsAreEqual(path, this.FilePath))
            {
                if (this.commentPositions.TryGetValue(commentId, out position))
                {
                    VSFileHelper.NavigateTo(path, position.StartPosition);
                    this.RefreshCommentMarker(commentId);
                }
            }
        }

        private string GetDocumentPath(uint cookie)
        {
            uint flags;
            uint lockType;
            uint lockCount;
            IVsHierarchy hierarchy;
            uint id;
            string mkDocument;
            IntPtr doc = IntPtr.Zero;
            // GetDocumentInfo hands back a COM reference to the document data, which the finally
            // block releases; null means the lookup failed.
            if (ErrorHandler.Succeeded(this.runningDocTable.GetDocumentInfo(cookie, out flags, out lockType, out lockCount, out mkDocument, out hierarchy, out id, out doc)))
            {
                try
                {
                    return mkDocument;
                }
                finally
                {
                    if (doc != IntPtr.Zero)
                    {
                        Marshal.Release(doc);
                    }
                }
            }

            return null;
        }

        private void DoWhenClosed()
        {
            // Undoes every subscription made in the constructor, including the table advise, which
            // is skipped when no cookie was received.
            Storage.Instance.Updated.RemoveHandler(this, this.OnStorageUpdated);
            Storage.Instance.Comments.Changed.RemoveHandler(this, this.OnCommentsChanged);
            if (this.runningDocTableCookie != 0)
            {
                ErrorHandler.ThrowOnFailure(this.runningDocTable.UnadviseRunningDocTableEvents(this.runningDocTableCookie));
            }

            this.TextView.Closed -= this.OnClosed;
            this.TextView.TextBuffer.Changed -= this.OnTextBufferChanged;
            this.TextView.ViewportHeightChanged -= this.OnViewportUpdated;
            this.TextView.ViewportWidthChanged -= this.OnViewportUpdated;
            this.TextView.LayoutChanged -= this.OnLayoutChanged;
            this.TextView.GotAggregateFocus -= this.TextViewGotAggregateFocus;

            EditorServices.Instance.SetActiveView(this.TextView, false);

            EventAggregator.Instance.NavigateToEditor -= this.OnNavigatedToEditor;
            Storage.Instance.CurrentProjectChanged -= this.OnCurrentProjectChanged;

            this.ClearMarkers();

            // After a save under a new name OnAfterSave has already moved the registration, so
            // FilePath is the registered key.
            EditorServices.Instance.Remove(this.FilePath);
        }
    }
}
