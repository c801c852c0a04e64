/*
 * Keeps one hidden message-only window in the Windows clipboard viewer chain and raises a static
 * change event when clipboard content changes. The static constructor creates that window, and
 * destroying the main window takes it out of the chain. SetText turns notifications off and turns
 * them back on 200 ms later, so the application's own writes don't reach subscribers. Subscribers
 * are added and removed without locks by compare-exchange loops on one shared delegate field.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using Devart.Common;
using Devart.ReviewAssistant;
using Devart.ReviewAssistant.Common;

internal sealed class ClipboardWatcher : NativeWindow, IDisposable
{
  /// <summary>
  /// Sole instance, created by the static constructor and set to null when the main window is
  /// destroyed.
  /// </summary>
  private static ClipboardWatcher instance;
  /// <summary>
  /// Next viewer in the clipboard chain as returned by SetClipboardViewer; clipboard messages are
  /// forwarded to it, and it is replaced when WM_CHANGECBCHAIN reports that it left.
  /// </summary>
  private nint nextClipboardHandle;
  /// <summary>
  /// False while a write from SetTextInternal is in progress, which makes OnChange skip notifying;
  /// a one-shot timer sets it back to true.
  /// </summary>
  private static bool dispatchEvents = true;

  /// <summary>
  /// Multicast delegate of all subscribers, changed only through the compare-exchange loops in
  /// AddChangedHandler and RemoveChangedHandler.
  /// </summary>
  private static EventHandler change;

  static ClipboardWatcher()
  {
    instance = new ClipboardWatcher();
    // Links removal from the clipboard chain to teardown of the main window.
    AppCloseListener.MainWindowDestroy += MainWindowDestroy;
  }

  #region Constructor Destructor

  private ClipboardWatcher()
  {
    CreateParams cP = new CreateParams();
    cP.Caption = "";
    // A HWND_MESSAGE parent makes this a message-only window, which receives messages but is never
    // shown.
    cP.Parent = NativeMethods.HWND_MESSAGE;
    this.CreateHandle(cP);
    // Must come after CreateHandle, since registering as a viewer needs a valid handle.
    this.nextClipboardHandle = UnsafeNativeMethods.SetClipboardViewer(this.Handle);
  }

  ~ClipboardWatcher()
  {
    // The finalizer path passes false, so only the chain unlinking runs and DestroyHandle is
    // skipped.
    this.Dispose(false);
  }

  #endregion

  #region Public methods

  public static void AddChangedHandler(EventHandler eventHandler)
  {

    EventHandler changes = change;
    EventHandler comparedChanges;

    // Combines against a snapshot and retries if another thread changed the field in the meantime,
    // which shows as CompareExchange returning something other than the snapshot.
    do
    {
      comparedChanges = changes;
      EventHandler newChanges = (EventHandler)Delegate.Combine(comparedChanges, eventHandler);
      changes = Interlocked.CompareExchange(ref change, newChanges, comparedChanges);
    }
    while (changes != comparedChanges);
  }

  public static void RemoveChangedHandler(EventHandler eventHandler)
  {
    EventHandler changes = change;
    EventHandler compared;

    do
    {
      compared = changes;
      // Delegate.Remove gives null once the last handler is gone, so OnChange then has nothing to
      // call.
      EventHandler newChanges = (EventHandler)Delegate.Remove(compared, eventHandler);
      changes = Interlocked.CompareExchange(ref change, newChanges, compared);
    }
    while (changes != compared);
  }

  public static void SetText(string text)
  {
    SetTextInternal(text, false);
  }

  public static void SetTextInternal(string text, bool force)
  {
    try
    {
      // Suppression starts only when it is not already on: a forced write, or a nested write
      // during an earlier suppression, starts no timer and relies on the existing one.
      bool dispatchAllowed = !force && dispatchEvents;
      if (dispatchAllowed)
      {
        dispatchEvents = false;
      }

      Clipboard.SetText(text);

      if (dispatchAllowed)
      {
        // Re-enables notifications after 200 ms; the timer disposes itself on its first tick, so
        // it fires once.
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        timer.Interval = 200;
        timer.Start();

        timer.Tick += delegate
        {
          timer.Dispose();
          dispatchEvents = true;
        };
      }
    }
    catch (Exception ex)
    {
      // ExternalException (clipboard cannot be accessed) and ThreadStateException (thread is not
      // STA) are swallowed silently; any other exception goes to the operation-failed handler.
      if (!(ex is ExternalException) && !(ex is ThreadStateException))
      {
        GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex, "Clipboard operation failed");
      }
    }
  }

  public static string GetText()
  {
    try
    {
      if (Clipboard.ContainsText())
      {
        return Clipboard.GetText() ?? string.Empty;
      }
    }
    catch (Exception ex)
    {
      if (!(ex is ExternalException) && !(ex is ThreadStateException))
      {
        GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex, "Clipboard operation failed.");
      }
    }

    // Also reached when the clipboard holds no text or access failed, so callers never get null.
    return string.Empty;
  }

  #endregion

  #region IDisposable Members

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  #endregion

  protected override void WndProc(ref Message m)
  {
    // Base processing runs first, then the two clipboard-chain messages get extra handling.
    base.WndProc(ref m);

    switch (m.Msg)
    {
      case NativeMethods.WM_DRAWCLIPBOARD:
        {
          OnChange();

          // Forwarding keeps the viewers after this one in the chain informed.
          UnsafeNativeMethods.SendMessage(this.nextClipboardHandle, m.Msg, m.WParam, m.LParam);
          break;
        }

      case NativeMethods.WM_CHANGECBCHAIN:
        {
          // If the window leaving is our direct successor, link to its successor in LParam instead
          // of forwarding the message.
          if (m.WParam == this.nextClipboardHandle)
          {
            this.nextClipboardHandle = m.LParam;
          }
          else
          {
            UnsafeNativeMethods.SendMessage(this.nextClipboardHandle, m.Msg, m.WParam, m.LParam);
          }

          break;
        }
    }
  }

  #region Unsafe code
  private static void MainWindowDestroy(object sender, EventArgs e)
  {
    // The static SetText and GetText don't use the instance, so they keep working after this.
    ClipboardWatcher.instance.Dispose();
    ClipboardWatcher.instance = null;
  }
  #endregion

  #region Helper

  private void OnChange()
  {
    if (dispatchEvents)
    {
      try
      {
        if (change != null)
        {
          // Exceptions from handlers are reported here rather than passed up into WndProc.
          change(this, EventArgs.Empty);
        }
      }
      catch (Exception ex)
      {
        GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(ex, ResourceLoader.ErrorUnhandledError);
      }
    }
  }

  private void Dispose(bool disposing)
  {
    // Runs on both dispose paths and passes our successor, so the chain stays linked without this
    // window.
    UnsafeNativeMethods.ChangeClipboardChain(this.Handle, this.nextClipboardHandle);
    if (disposing && this.Handle != IntPtr.Zero)
    {
      this.DestroyHandle();
    }
  }

  #endregion
}
