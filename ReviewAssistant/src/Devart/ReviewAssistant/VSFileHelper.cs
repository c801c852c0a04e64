/*
 * Opens a file in the Visual Studio shell and moves its caret to a given line. ShowFile gets a
 * frame from OpenDocumentAndShowBuffer, shows it and gives its text view focus. Opening reuses a
 * frame already open for the path when it is in the logical view the extension maps to. Otherwise
 * OpenDocumentSessionAsTextBuffer tries the editor registered for the extension, then binary
 * handling through an external hex editor or the project's editor, and last the plain text editor
 * with a language service set from the extension. NavigateTo acts only on a text view already open
 * for the path, so a file not yet open is left alone; ShowFile can open it first.
 */
using System;
using System.Diagnostics;
using System.IO;

using Devart.Common;
using Devart.ReviewAssistant.Common;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace Devart.ReviewAssistant {
  public class VSFileHelper {
    public VSFileHelper() {
    }

    #region Static methods

    /// <summary>
    /// Returns true only when a frame was found or opened. When the hex editor process is started
    /// instead, there is no frame and the result is false. Focus is skipped for frames that hold no
    /// text view.
    /// </summary>
    public static bool ShowFile(String filename) {
      IVsWindowFrame frame = OpenDocumentAndShowBuffer(VsDocumentUtils.ServiceProvider, filename, null, null);

      if (frame != null) {
        frame.Show();

        IVsTextView vstv = VsDocumentUtils.GetTextView(frame);
        if (vstv != null) {
          vstv.SendExplicitFocus();
        }
        return true;
      }
      return false;
    }

    public static void NavigateTo(String path, TextPosition position) {
      if (String.IsNullOrEmpty(path)) {
        throw new ArgumentNullException("invalid item path");
      }

      int line = position.LineIndex;

      // get the current active text view object for the specified file
      IVsTextView currentActiveTextView = VsDocumentUtils.GetTextView(path);
      if (currentActiveTextView != null) {
        // set cursor location

        int currLine;
        int currCol;
        currentActiveTextView.GetCaretPos(out currLine, out currCol);
        // The caret is moved only when it is on another line, so a caret already on the target
        // line keeps its column; otherwise the column becomes 0.
        if (currLine != line) {
          currentActiveTextView.SetCaretPos(line, 0);
        }

        int totalLinesCount = 0;
        IVsTextLines textLines = null;
        currentActiveTextView.GetBuffer(out textLines);
        // check for the 0-line number in the total number of lines, to avoid crashes in VS
        if (textLines != null && textLines.GetLineCount(out totalLinesCount) == 0 && totalLinesCount > 0) {
          // Errors from CenterLines are swallowed, so a failed scroll does not undo or interrupt
          // the caret move.
          try {
            currentActiveTextView.CenterLines(Math.Min(line, totalLinesCount - 1), 1);
          }
          catch {
          }
        }
      }
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Decides whether the frame found for the path can be reused. If the frame's view supports
    /// several logical views, it is switched to the view for the extension and true is returned.
    /// Otherwise the shell is asked whether the document is open in exactly that view, and
    /// windowFrame is replaced by the frame it reports.
    /// </summary>
    static bool IsMultiViewDocumentOpen(IServiceProvider serviceProvider, IVsUIShellOpenDocument openDoc, String path, ref IVsWindowFrame windowFrame) {
      Guid logicalView = Guid.Empty;
      string extension = Path.GetExtension(path);
      VsLanguageServiceUtils.GetEditorInfo(extension, true, out logicalView);

      IVsMultiViewDocumentView multiViewDocView = VsDocumentUtils.GetDocumentView<IVsMultiViewDocumentView>(windowFrame);
      if (multiViewDocView != null) {
        multiViewDocView.ActivateLogicalView(ref logicalView);
      }
      else {
        IVsUIHierarchy uiHierarchy;
        uint itemID;
        if (!VsShellUtilities.IsDocumentOpen(serviceProvider, path, logicalView, out uiHierarchy, out itemID, out windowFrame)) {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Any exception is traced and turns into a null result. ShowFile passes null for textOfName
    /// and iconFile.
    /// </summary>
    static IVsWindowFrame OpenDocumentAndShowBuffer(IServiceProvider serviceProvider, String path, String textOfName, String iconFile) {
      IVsWindowFrame windowFrame = null;
      try {
        bool exists = VsDocumentUtils.IsDocumentExists(path);

        IVsUIHierarchy uiHierarchy;
        uint itemID;
        VsShellUtilities.IsDocumentOpen(serviceProvider, path, VSConstants.LOGVIEWID_Any, out uiHierarchy, out itemID, out windowFrame);

        IVsUIShellOpenDocument openDoc = serviceProvider.GetService(typeof(SVsUIShellOpenDocument)) as IVsUIShellOpenDocument;
        // A frame that is open but not in the extension's logical view is dropped so a fresh one
        // is opened below.
        if ((windowFrame != null) && !IsMultiViewDocumentOpen(serviceProvider, openDoc, path, ref windowFrame)) {
          windowFrame = null;
        }

        if (windowFrame == null) {
          // iconFile is passed as the extension argument; null makes the extension come from the
          // path.
          OpenDocumentSessionAsTextBuffer(openDoc, path, iconFile, out uiHierarchy, out itemID, out windowFrame);
        }

        // When IsDocumentExists reported false before opening, the hierarchy item is named after
        // the path and, if given, captioned with textOfName.
        if (!exists && uiHierarchy != null) {
          VsDocumentUtils.SetUIHierarchyName(uiHierarchy, itemID, path, false);
          if (!String.IsNullOrEmpty(textOfName)) {
            VsDocumentUtils.SetUIHierarchyCaption(uiHierarchy, itemID, textOfName, false);
          }
        }
      }
      catch (Exception e) {
        Trace.WriteLine(e);
        windowFrame = null;
      }
      return windowFrame;
    }

    /// <summary>
    /// Tries three ways to open the file in this order and stops at the first that succeeds. It
    /// also returns true when the hex editor is launched, with frame left null.
    /// </summary>
    static Boolean OpenDocumentSessionAsTextBuffer(IVsUIShellOpenDocument openDoc, String path, String extension, out IVsUIHierarchy uiHierarchy, out uint itemID, out IVsWindowFrame frame) {
      Guid logicalView;
      Microsoft.VisualStudio.OLE.Interop.IServiceProvider ppSP = null;
      uiHierarchy = null;
      itemID = 0;
      frame = null;

      if (String.IsNullOrEmpty(extension)) {
        // For example, "Foo.CS" gives ".cs", matching the lowercase comparison in
        // SetLanguageServiceByExtension.
        extension = Path.GetExtension(path).ToLower();
      }

      bool defaultExtensionSupported = VsLanguageServiceUtils.IsDefaultEditorSupported(extension);
      if (defaultExtensionSupported) {
        Guid textEditorType = VsLanguageServiceUtils.GetEditorInfo(extension, true, out logicalView);

        if (ErrorHandler.Succeeded(openDoc.OpenDocumentViaProjectWithSpecific(path, (uint)(__VSSPECIFICEDITORFLAGS.VSSPECIFICEDITOR_DoOpen | __VSSPECIFICEDITORFLAGS.VSSPECIFICEDITOR_UseEditor), ref textEditorType, null, ref logicalView, out ppSP, out uiHierarchy, out itemID, out frame))) {
          // With forced false, the language service changes only when the given extension differs
          // from the path's own.
          SetLanguageServiceByExtension(frame, extension, path, false);
          return true;
        }
      }

      // For a binary file whose non-default editor lookup resolves to the plain text editor, the
      // external hex editor in the install folder is started with the quoted path. Any other
      // binary file goes to the project's own editor.
      if (BinaryHelper.IsFileBinary(path)) {

        Guid guid = VsLanguageServiceUtils.GetEditorInfo(extension, false, out logicalView);
        if (guid == VsLanguageServiceUtils.TextEditorType) {
          // start hex editor
          string installLocation = String.Empty;
          installLocation = InstallInfoHelper.ReviewAssistantInstallLocation;
          string exePath = Path.Combine(installLocation, @"HexEditor\Devart.ReviewAssistant.HexEditor.exe");
          Process.Start(exePath, CommandLineHelper.GetQuotedPath(path));
          return true;
        }
        return ErrorHandler.Succeeded(openDoc.OpenDocumentViaProject(path, ref logicalView, out ppSP, out uiHierarchy, out itemID, out frame));
      }

      // Fallback: the plain text editor in the primary view.
      logicalView = VSConstants.LOGVIEWID_Primary;
      Guid defaultEditorFactory = VsLanguageServiceUtils.TextEditorType;
      if (ErrorHandler.Succeeded(openDoc.OpenDocumentViaProjectWithSpecific(path, (uint)(__VSSPECIFICEDITORFLAGS.VSSPECIFICEDITOR_DoOpen | __VSSPECIFICEDITORFLAGS.VSSPECIFICEDITOR_UseEditor), ref defaultEditorFactory, null, ref logicalView, out ppSP, out uiHierarchy, out itemID, out frame))) {
        if (VsLanguageServiceUtils.IsTextEditor(frame)) {
          SetLanguageServiceByExtension(frame, extension, path, true);
        }
        else if (!VsDocumentUtils.IsFrameSupported(frame)) {
          // A frame that is neither a text editor nor supported is discarded, yet the method still
          // returns true.
          frame = null;
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// With forced true, the buffer's language service is always replaced. Frames without an
    /// IVsTextLines buffer are left unchanged.
    /// </summary>
    static void SetLanguageServiceByExtension(IVsWindowFrame frame, String extension, String path, bool forced) {
      if (!forced && Path.GetExtension(path).ToLower() == extension) {
        return;
      }

      IVsTextLines buffer = VsDocumentUtils.GetDocumentData<IVsTextLines>(frame);
      if (buffer != null) {
        Guid languageServiceGuid = VsLanguageServiceUtils.GetLanguageServiceGuidByExtension(extension, path);
        buffer.SetLanguageServiceID(ref languageServiceGuid);
      }
    }
    #endregion
  }
}
