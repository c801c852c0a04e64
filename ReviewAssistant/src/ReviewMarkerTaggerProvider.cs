/*
 * Supplies editor taggers for text views and runs review-marker actions once a file's view exists.
 * CreateTagger builds a MarkerAdornment for a view, caches it in ManagerCache until the view
 * closes, and then replays any action queued for that document if the view carries a
 * MarkersManager. RunWhenFileOpen either schedules an action on the dispatcher, with a timer delay
 * for internal diff frames, or parks it in pendingAdditions by file path. A parked action is
 * picked up when a tagger is created for that file, or when the markers-changed event fires for a
 * cached view. Both dictionaries are static, so this state is shared by every provider instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Common;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;
using System.Windows.Threading;
using Devart.ReviewAssistant.Store;

[Export(typeof(IViewTaggerProvider))]
[TagType(typeof(TextMarkerTag))]
[ContentType("text")]
internal sealed class ReviewMarkerTaggerProvider : IViewTaggerProvider
{
  /// <summary>
  /// Keeps the last action requested for each file path that was not open; a later request for the
  /// same path replaces the earlier one.
  /// </summary>
  private static readonly Dictionary<string, Action> pendingAdditions = new Dictionary<string, Action>();
  /// <summary>
  /// Holds the adornment created for each text view; OnViewClosed removes the entry.
  /// </summary>
  private static Dictionary<ITextView, MarkerAdornment> ManagerCache = new Dictionary<ITextView, MarkerAdornment>();

  public ReviewMarkerTaggerProvider()
  {
    // Each constructed provider registers its own handler with the markers factory.
    MarkersFactory.AddMarkersChangedHandler(new EventHandler(OnMarkersChanged));
  }

  public static MarkerAdornment GetTagger(ITextView textView)
  {
    if (textView == null)
      return null;

    // The review state service, when registered, is reset on every lookup before the cache is
    // read.
    ReviewStateService stateService = Devart.ReviewAssistant.Common.GlobalServiceProvider.GetService<ReviewStateService>();
    if (stateService != null)
      stateService.Reset();

    MarkerAdornment manager;
    // The result is null when no tagger was created for this view or after the view closed.
    ManagerCache.TryGetValue(textView, out manager);

    return manager;
  }

  public static void NotifyEditorWhenOpen(string filePath, Guid coreId)
  {
    // The editor is notified only if the open view already holds a MarkersManager; errors are
    // reported instead of propagating to the dispatcher.
    Action act = () =>
    {
      try
      {
        IWpfTextView view = EditorServices.GetInstance().GetTextView(filePath);
        if (view != null)
        {
          MarkersManager manager = FindMarkersManager(view);
          if (manager != null)
            EventAggregator.Instance.ToEditor(coreId, filePath);
        }
      }
      catch (Exception ex)
      {
        VsOperationFailedProvider.HandleException(ex, "Failed to show review markers in the editor.");
      }
    };
    RunWhenFileOpen(filePath, act);
  }

  public static void RunWhenFileOpen(string filePath, Action viewAction)
  {
    if (filePath == null || viewAction == null)
      return;

    if (EditorServices.GetInstance().IsFileOpen(filePath))
    {
      // Diff frames get a one-shot timer at ContextIdle priority, which delays the action by at
      // least 750 ms.
      if (VsDiffExecutor.GetInternalDiffFrame(filePath) != null)
      {
        DispatcherTimer diffUpdateTimer = new DispatcherTimer(DispatcherPriority.ContextIdle);
        diffUpdateTimer.Interval = new TimeSpan(0, 0, 0, 0, 750);
        diffUpdateTimer.Tick += (sender, e) =>
        {
          // Stopping the timer before running the action makes it fire only once.
          diffUpdateTimer.Stop();
          viewAction();
        };
        diffUpdateTimer.Start();
        return;
      }
      else
      {
        // Other open files are shown first, and the action then runs on the dispatcher at
        // ContextIdle priority.
        Action act = () =>
        {
          EditorServices.GetInstance().ShowFile(filePath);
          viewAction();
        };
        SafeInvoker.BeginInvoke(act, DispatcherPriority.ContextIdle);
      }
    }
    else
    {
      // Files that are not open keep the action until UpdateView finds it under the document's
      // path.
      pendingAdditions[filePath] = viewAction;
    }
  }

  public ITagger<T> CreateTagger<T>(ITextView textView, ITextBuffer buffer) where T : ITag
  {
    if (!VsUtils.IsSupportedIDE)
      return null;

    // A view that already has a tagger gets none for buffers other than its own TextBuffer.
    if (ManagerCache.ContainsKey(textView) && textView.TextBuffer != buffer)
    {
      return null;
    }

    ITextDocument document;
    buffer.Properties.TryGetProperty(typeof(ITextDocument), out document);
    // Buffers without an ITextDocument get no tagger.
    if (document == null)
      return null;

    // Yes, will create a new value
    MarkerAdornment tagger = new MarkerAdornment(textView, buffer);
    // A repeated call for the same view replaces the cached adornment.
    ManagerCache[textView] = tagger;
    textView.Closed += OnViewClosed;

    //once the tagger is created, we can then update the view with the markers currently stored in the markers manager
    UpdateView(textView, tagger.GetTextBuffer());

    // The result is null if the adornment does not implement ITagger<T>.
    return tagger as ITagger<T>;
  }

  private static MarkersManager FindMarkersManager(ITextView textView)
  {
    if (textView != null)
    {
      // The first property value that is a MarkersManager is returned, whatever key it is stored
      // under.
      foreach (var current in textView.Properties.PropertyList)
      {
        var manager = current.Value as MarkersManager;
        if (manager != null)
        {
          return manager;
        }
      }
    }

    return null;
  }

  private static void UpdateView(ITextView textView, ITextBuffer buffer)
  {
    MarkersManager manager = ReviewMarkerTaggerProvider.FindMarkersManager(textView);
    if (manager == null)
      return;

    ITextDocument document;
    buffer.Properties.TryGetProperty(typeof(ITextDocument), out document);
    Action action;
    // The entry is removed before the action is rerun, so RunWhenFileOpen can store it again if
    // the file is still not reported open.
    if (document != null && pendingAdditions.TryGetValue(document.FilePath, out action))
    {
      pendingAdditions.Remove(document.FilePath);
      ReviewMarkerTaggerProvider.RunWhenFileOpen(document.FilePath, action);
    }
  }

  private void OnMarkersChanged(object sender, EventArgs e)
  {
    // Only events whose sender is a cached text view trigger an update; other senders are ignored.
    ITextView view = sender as ITextView;
    MarkerAdornment tagger;
    if (view != null && ManagerCache.TryGetValue(view, out tagger) && tagger != null)
    {
      UpdateView(view, tagger.GetTextBuffer());
    }
  }

  private void OnViewClosed(object sender, EventArgs e)
  {
    ITextView view = sender as ITextView;
    if (view != null)
    {
      // Once the entry is removed, GetTagger returns null for the closed view.
      ManagerCache.Remove(view);
    }
  }
}
