/*
 * Passes document renames reported by the running document table to FileNameChanged subscribers.
 * The constructor registers the instance for table events and keeps the returned cookie, which
 * Dispose uses to unregister. Only OnAfterAttributeChangeEx does any work; every other callback
 * just returns S_OK.
 */
using System;
using System.Diagnostics;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.ReviewAssistant {
  /// <summary>
  /// Observes file name changes, inherits from IVsRunningDocTableEvents
  /// </summary>
  public class VsFileObserver : IVsRunningDocTableEvents, IVsRunningDocTableEvents2, IDisposable {
    IVsRunningDocumentTable documentTable;
    /// <summary>
    /// Zero means no registration was made, and Dispose then skips unregistering.
    /// </summary>
    uint eventsHandlersCookie;
    EventHandler<NameChangedEventArgs> fileNameChangedEvent;

    /// <summary>
    /// If the service is missing or registration fails, the error is traced and rethrown, so no
    /// half-built observer is returned.
    /// </summary>
    public VsFileObserver(IServiceProvider serviceProvider) {
      try {
        this.documentTable = serviceProvider.GetService(typeof(SVsRunningDocumentTable)) as IVsRunningDocumentTable;
        ErrorHandler.ThrowOnFailure(this.documentTable.AdviseRunningDocTableEvents(this, out this.eventsHandlersCookie));
      }
      catch (Exception e) {
        Trace.WriteLine(e);
        throw;
      }
    }

    /// <summary>
    /// Subscribing and unsubscribing retry a compare-exchange until no other thread has replaced
    /// the delegate between the read and the write, so concurrent changes are not lost.
    /// </summary>
    public event EventHandler<NameChangedEventArgs> FileNameChanged {
      add {
        EventHandler<NameChangedEventArgs> handler;
        EventHandler<NameChangedEventArgs> originalHandler = this.fileNameChangedEvent;
        do {
          handler = originalHandler;
          EventHandler<NameChangedEventArgs> newHandler = (EventHandler<NameChangedEventArgs>)Delegate.Combine(handler, value);
          originalHandler = System.Threading.Interlocked.CompareExchange(ref fileNameChangedEvent, newHandler, handler);
        } while (originalHandler != handler);
      }
      remove {
        EventHandler<NameChangedEventArgs> handler;
        EventHandler<NameChangedEventArgs> originalHandler = this.fileNameChangedEvent;
        do {
          handler = originalHandler;
          EventHandler<NameChangedEventArgs> newHandler = (EventHandler<NameChangedEventArgs>)Delegate.Remove(handler, value);
          originalHandler = System.Threading.Interlocked.CompareExchange(ref this.fileNameChangedEvent, newHandler, handler);
        } while (originalHandler != handler);
      }
    }

    #region Members of IVsRunningDocTableEvents2

    public int OnAfterAttributeChange(uint docCookie, uint grfAttribs) {
      return VSConstants.S_OK;
    }

    public int OnAfterAttributeChangeEx(uint docCookie, uint grfAttribs, IVsHierarchy pHierOld, uint itemidOld, string pszMkDocumentOld, IVsHierarchy pHierNew, uint itemidNew, string pszMkDocumentNew) {

      // Subscribers are notified only when the old and new monikers differ. An attribute change
      // where both compare equal, including both null, raises nothing.
      if (pszMkDocumentOld != pszMkDocumentNew && fileNameChangedEvent != null) {
        fileNameChangedEvent(this, new NameChangedEventArgs(pszMkDocumentOld, pszMkDocumentNew));
      }

      return VSConstants.S_OK;
    }

    public int OnAfterDocumentWindowHide(uint docCookie, IVsWindowFrame pFrame) {
      return VSConstants.S_OK;
    }

    public int OnAfterFirstDocumentLock(uint docCookie, uint dwRDTLockType, uint dwReadLocksRemaining, uint dwEditLocksRemaining) {
      return VSConstants.S_OK;
    }

    public int OnAfterSave(uint docCookie) {
      return VSConstants.S_OK;
    }

    public int OnBeforeDocumentWindowShow(uint docCookie, int fFirstShow, IVsWindowFrame pFrame) {
      return VSConstants.S_OK;
    }

    public int OnBeforeLastDocumentUnlock(uint docCookie, uint dwRDTLockType, uint dwReadLocksRemaining, uint dwEditLocksRemaining) {
      return VSConstants.S_OK;
    }
    #endregion

    #region IDisposable Members

    /// <summary>
    /// Unregistering failures are traced and rethrown to the caller.
    /// </summary>
    public void Dispose() {
      try {
        if (this.eventsHandlersCookie != 0) {
          ErrorHandler.ThrowOnFailure(this.documentTable.UnadviseRunningDocTableEvents(this.eventsHandlersCookie));
        }
      }
      catch (Exception e) {
        Trace.WriteLine(e);
        throw;
      }
    }

    #endregion
  }
}
