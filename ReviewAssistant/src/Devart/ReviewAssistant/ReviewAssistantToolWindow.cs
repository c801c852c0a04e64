/*
 * Base tool window pane for the package. The constructor builds the content through an overridable
 * factory, and the pane also acts as the command target for the standard Help and Cancel commands.
 * If content creation fails, the exception text is put into the window and then reported through
 * VsOperationFailedProvider, so it does not escape the constructor. Failures in the creation and
 * close overrides are reported the same way. QueryStatus and Exec both route Cancel through the
 * same virtual method: QueryStatus passes false to ask whether it applies, and Exec passes true to
 * run it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;

namespace Devart.ReviewAssistant {
  public abstract class ReviewAssistantToolWindow : ToolWindowPane, IOleCommandTarget {
    private const uint HelpCommandId = 377;
    private const uint CancelCommandId = 289;
    private const int CommandCanceled = unchecked((int)0x80040103);
    private const int CommandNotSupported = unchecked((int)0x80040100);

    /// <summary>
    /// Factory used by the default InitializeControl; a derived class that overrides that method
    /// may ignore it.
    /// </summary>
    private readonly Func<Control> createControl;

    public ReviewAssistantToolWindow(string caption, int bitmapIndex, string toolWindowId, Func<Control> createControl)
      : base(null) {
      this.createControl = createControl;
      try {
        Caption = caption;

        // Without an initialized package, the window shows a plain message and skips the bitmap
        // setup and control creation.
        if (!ReviewAssistantPackage.IsInitialized) {
          Content = new TextBox { Text = "Package is not initialized." };
          return;
        }

        BitmapResourceID = 300 + GlobalServiceProvider.GetService<IResourceManager>().GetResourcesSuffix();
        BitmapIndex = bitmapIndex;

        try {
          Control content = InitializeControl();
          content.Loaded += (sender, e) => MouseScrollHelper.Track((UIElement)sender, toolWindowId);
          Content = content;
        }
        catch (Exception ex) {
          // The error text replaces the content before the rethrow, so the window still shows
          // something; the outer catch then reports the exception.
          Content = new TextBox { Text = ExceptionInfoGenerator.GetExceptionInfo(ex) };
          throw;
        }
      }
      catch (Exception ex) {
        VsOperationFailedProvider.HandleException(ex);
      }
    }

    public sealed override void OnToolWindowCreated() {
      try {
        base.OnToolWindowCreated();
      }
      catch (Exception ex) {
        VsOperationFailedProvider.HandleException(ex);
      }
    }

    public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut) {
      try {
        if (pguidCmdGroup == VsMenus.guidStandardCommandSet97) {
          if (nCmdID == HelpCommandId) {
            ActionsManager.Get<HelpAction>().Execute();
            return VSConstants.S_OK;
          }
          else if (nCmdID == CancelCommandId) {
            // If Cancel returns false, control falls through to the not-supported result.
            if (Cancel(true)) {
              return VSConstants.S_OK;
            }
          }
        }
      }
      catch (Exception ex) {
        VsOperationFailedProvider.HandleException(ex);
        return CommandCanceled;
      }

      return CommandNotSupported;
    }

    public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText) {
      try {
        if (pguidCmdGroup == VsMenus.guidStandardCommandSet97) {
          // Only the first entry of prgCmds is examined. Help is always enabled, while Cancel is
          // enabled only when Cancel(false) returns true; otherwise the command is reported as not
          // supported.
          if (prgCmds[0].cmdID == HelpCommandId) {
            prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_ENABLED);
            return VSConstants.S_OK;
          }
          else if (prgCmds[0].cmdID == CancelCommandId) {
            if (Cancel(false)) {
              prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_ENABLED);
              return VSConstants.S_OK;
            }
          }
        }
      }
      catch (Exception ex) {
        VsOperationFailedProvider.HandleException(ex);
        return CommandCanceled;
      }

      return CommandNotSupported;
    }

    protected sealed override void OnClose() {
      try {
        base.OnClose();
      }
      catch (Exception ex) {
        VsOperationFailedProvider.HandleException(ex);
      }
    }

    /// <summary>
    /// Makes the window's content: by default with the function the constructor was given.
    /// </summary>
    protected virtual Control InitializeControl() {
      return createControl();
    }

    protected virtual bool Cancel(bool perform) {
      return CancelManager.Instance.Cancel(perform);
    }
  }
}
