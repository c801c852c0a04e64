/*
 * Wraps the Visual Studio shell and editor interop APIs that the review extension uses to find,
 * inspect, label, validate and close documents. Initialize must run first: nearly every method
 * reaches services through the stored service provider, and several cache the automation object,
 * the version and the edition in static fields. Document lookups start from a file path, which
 * IsFileOpen turns into a window frame, and frame properties are read or written through the
 * private Get/Set helpers. Those helpers either swallow failures and return a null, false or empty
 * result, or throw when the caller passes isThrowException. ValidateFilesBeforeCompare checks the
 * paths, duplicates, solution files and open editors before a comparison starts, and WpfViewCache
 * keeps the last frame and its WPF text view.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using Devart.ReviewAssistant.Common;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Utilities;
using Tracer=Devart.Common.Tracer;
using IServiceProvider = System.IServiceProvider;
using Thread = System.Threading.Thread;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using DialogResult = System.Windows.Forms.DialogResult;
using System.Drawing;

namespace Devart.ReviewAssistant {

  public static class VsDocumentUtils {

    /// <summary>
    /// Frame-close flags passed to IVsWindowFrame.CloseFrame when ValidateFilesBeforeCompare closes
    /// editors that block a comparison.
    /// </summary>
    const uint CompareCloseFrameOptions = 0x10400;
    /// <summary>
    /// Frame-close flags passed to IVsWindowFrame.CloseFrame by CloseAllDocuments.
    /// </summary>
    const uint CloseAllFrameOptions = 0x10100;

    /// <summary>
    /// Editor factory GUID that IsCodeCompareFrame compares against the editor type of a frame's
    /// parent.
    /// </summary>
    static readonly Guid CodeCompareEditorFactoryGuid = new Guid(ReviewAssistantConstants.CodeCompareEditorFactoryGuid);
    /// <summary>
    /// Set only by Initialize; when it is null, DTE and GetBaseDteInstance return null, and the
    /// other methods that call it directly fail.
    /// </summary>
    static IServiceProvider serviceProvider;
    /// <summary>
    /// Cached automation object, filled by the DTE property once the shell is out of the zombie
    /// state and then reused.
    /// </summary>
    static EnvDTE._DTE dte;
    /// <summary>
    /// Cached major version; null until the first GetVSVersion call.
    /// </summary>
    static int? vsVersion;
    /// <summary>
    /// Stays null while no automation object is available, so GetVSEdition asks again on the next
    /// call.
    /// </summary>
    static string vsEdition;
    /// <summary>
    /// The reflection lookup runs once, on first use by ThemeDIBits, and a null result is cached as
    /// well, so later calls return at once.
    /// </summary>
    static Lazy<MethodInfo> themeDIBitsMethod = new Lazy<MethodInfo>(() => {
        int vsVersion = GetVSVersion();
        // Version 10 or lower gets no theming method, which makes ThemeDIBits do nothing there.
        if (vsVersion > 10) {
          // Passing false makes an unresolved type name yield null instead of throwing, so the
          // lazy value becomes null.
          Type vsUIHelperType = Type.GetType("Microsoft.VisualStudio.Shell.VSUIHelper", false);
          if (vsUIHelperType != null) {
            return vsUIHelperType.GetMethod("ThemeDIBits");
          }
        }
        return null;
      });

    #region Public methods and properties

    /// <summary>
    /// Returns null when WPF has no main window, when no automation object exists yet, or when the
    /// call throws one of the exceptions caught below.
    /// </summary>
    public static EnvDTE.Window ActiveWindow {
      get {
        EnvDTE.Window activeWindow = null;
        // Application.Current is read without a null check, so this getter expects to run inside
        // the IDE's WPF application.
        System.Windows.Window mainWindow = System.Windows.Application.Current.MainWindow;
        if (mainWindow != null) {
          try {
            if (DTE != null) {
              activeWindow = DTE.ActiveWindow;
            }
          } catch (ArgumentException) {

            #region EnvDTE.DTE2.ActiveWindow throws ArgumentException exception for zero-sized tool window.

            /* Microsoft.VisualStudio.CommandBars.CommonWindowTracker#UpdateActiveWindow() ==> 90ff: EnvDTE.DTE2.get_ActiveWindow(out [0000007a] EnvDTE.Window value = [CLI]<uninitialized>) */
            /* Exception:
            System.ArgumentException: The width parameter is not valid.
              at System.Drawing.Rectangle..ctor(Point location, Size size)
              at Microsoft.VisualStudio.Platform.WindowManagement.WindowManager.get_Right()
              at Microsoft.VisualStudio.Platform.WindowManagement.WindowManager.get_DockedPositionRelativeToDocuments()
              at Microsoft.VisualStudio.ExtensibilityHosting.DTE.CodeWindowsStore.Microsoft.VisualStudio.ExtensibilityHosting.DTE.CodeWindowSticks() ....

              The remote procedure call failed. 
              0x800706BE (FACILITY_WIN32, RPC_S_CALL_FAILED)

             * */

            #endregion

            #region EnvDTE.DTE2.ActiveWindow throws ArgumentException exception for floating tool window that has zero size.

            /* Microsoft.VisualStudio.CommandBars.CommonWindowTracker#UpdateActiveWindow() ==> 90ff: EnvDTE.DTE2.get_ActiveWindow(out [0000007a] EnvDTE.Window value = [CLI]<uninitialized>) */
            /* Exception:
              System.ArgumentException: The height parameter is not valid.

              at System.Drawing.Rectangle..ctor(Point location, Size size)
              at Microsoft.VisualStudio.Platform.WindowManagement.WindowManager.get_Bottom()
              at Microsoft.VisualStudio.Platform.WindowManagement.WindowManager.get_DockedPositionRelativeToDocuments()
              at Microsoft.VisualStudio.ExtensibilityHosting.DTE.CodeWindowsStore.Microsoft.VisualStudio.ExtensibilityHosting.DTE.CodeWindowSticks()
              at Microsoft.VisualStudio.ExtensibilityHosting.DTE.CodeWindowsStore.OnActiveWindowChanged() ....

              The remote procedure call failed. 
              0x800706BE (FACILITY_WIN32, RPC_S_CALL_FAILED)

             * */

            #endregion

          } catch (COMException) {

            /* IDE is not in the interactive mode. */

          }
        }
        return activeWindow;
      }
    }

    /// <summary>Gets the currently activated document.</summary>
    public static EnvDTE.Document ActiveDocument {
      // Same null-on-failure behavior as ActiveWindow, but without the main-window check, so it
      // can be asked before the main window exists.
      get {
        EnvDTE.Document activeDocument = null;
        try {
          if (DTE != null) {
            activeDocument = DTE.ActiveDocument;
          }
        } catch (ArgumentException) {
        } catch (COMException) {
          //IDE is not in the interactive mode.
        }
        return activeDocument;
      }
    }

    /// <summary>
    /// Resolves lazily: the first read after Initialize fetches the automation object, unless the
    /// shell's zombie property is true.
    /// </summary>
    public static EnvDTE._DTE DTE {
      get {
        // Once dte is set it is returned as is; the zombie check runs only while nothing is
        // cached.
        if (dte == null && serviceProvider != null) {
          IVsShell vsShell = serviceProvider.GetService(typeof(SVsShell)) as IVsShell;
          object isShuttingDownAsObj;
          vsShell.GetProperty((int)__VSSPROPID.VSSPROPID_Zombie, out isShuttingDownAsObj);
          // A missing or non-boolean zombie value is treated as not zombie, so the automation
          // object is fetched; only an explicit true skips it and leaves dte null for a later
          // retry.
          if (!(isShuttingDownAsObj is bool) || !((bool)isShuttingDownAsObj)) {

            dte = GetBaseDteInstance();

          }
        }
        return dte;
      }
    }

    public static IServiceProvider ServiceProvider {
      get { return serviceProvider; }
    }

    /// <summary>
    /// Must be called before any method that touches services; a later call replaces the provider
    /// but keeps any DTE, version and edition already cached.
    /// </summary>
    public static void Initialize(IServiceProvider srvProvider) {
      serviceProvider = srvProvider;
    }

    /// <summary>
    /// Takes the leading digits of the automation Version string; if that yields nothing, it uses
    /// the file major version of the host executable, and the result is never below 10. For example
    /// "17.0" gives 17, "9.0" gives 9 and then 10, and an empty string falls through to the
    /// executable's version.
    /// </summary>
    public static int GetVSVersion() {
      if (!vsVersion.HasValue) {
        EnvDTE._DTE baseDteInstance = GetBaseDteInstance();
        if (baseDteInstance != null) {
          string vsVersionStr = baseDteInstance.Version;
          if (!string.IsNullOrEmpty(vsVersionStr)) {
            int i;
            // Stops at the first non-digit, so i ends as the length of the numeric prefix; for
            // "16.0" it stops at the dot with i = 2.
            for (i = 0; i < vsVersionStr.Length; i++) {
              if (!Char.IsDigit(vsVersionStr[i])) {
                break;
              }
            }
            // A string that starts with a non-digit leaves an empty prefix, and TryParse then
            // fails, sending control to the fallback below.
            vsVersionStr = vsVersionStr.Substring(0, i);
            int result;
            if (Int32.TryParse(vsVersionStr, out result)) {
              vsVersion = result;
            }
          }
        }
        // Runs both when no automation object exists and when its Version has no leading number.
        if (!vsVersion.HasValue) {
          string appPath = Process.GetCurrentProcess().MainModule.FileName;
          vsVersion = FileVersionInfo.GetVersionInfo(appPath).FileMajorPart;
        }
        // The clamp applies to either source, and the cached value is final for the process.
        vsVersion = Math.Max(10, vsVersion.Value);
      }
      return vsVersion.Value;
    }

    /// <summary>
    /// Returns null when no automation object is available and nothing has been cached; otherwise
    /// it returns the cached edition text.
    /// </summary>
    public static string GetVSEdition() {
      if (vsEdition == null) {
        EnvDTE._DTE baseDteInstance = GetBaseDteInstance();
        if (baseDteInstance != null) {
          // A null Edition is stored as an empty string so that the cache counts as filled and is
          // not queried again.
          vsEdition = baseDteInstance.Edition ?? string.Empty;
        }
      }
      return vsEdition;
    }

    /// <summary>
    /// Asks the UI shell to refresh command states, such as enabled or visible, after the
    /// extension's context changes; zero requests a deferred rather than immediate update.
    /// </summary>
    public static void UpdateCommandsUI() {
      IVsUIShell vsShell = (ServiceProvider.GetService(typeof(SVsUIShell)) as IVsUIShell);
      //Update the VS graphic if context changed
      if (vsShell != null) {
        vsShell.UpdateCommandUI(0);
      }
    }

    /// <summary>
    /// Forwards the bitmap arguments unchanged to the method found by reflection, with the UI shell
    /// service as the target instance; it does nothing when that method was not found.
    /// </summary>
    public static void ThemeDIBits(uint dwBitmapLength, byte[] pBitmap, uint dwPixelWidth, uint dwPixelHeight, bool fIsTopDownBitmap, uint crBackground) {
      MethodInfo themeDIBits = themeDIBitsMethod.Value;
      if (themeDIBits == null) {
        return;
      }
      object service = ServiceProvider.GetService(typeof(SVsUIShell));
      themeDIBits.Invoke(service, new object[] { dwBitmapLength, pBitmap, dwPixelWidth, dwPixelHeight, fIsTopDownBitmap, crBackground });
    }

    /// <summary>
    /// Returns the window frame of an open document, or null for an empty or whitespace name, a
    /// file that is not open, or a failing lookup.
    /// </summary>
    public static IVsWindowFrame GetDocumentFrame(string fileName) {
      IVsWindowFrame frame;
      IVsUIHierarchy hierarchy;
      uint itemID;
      // The whitespace check runs first so that IsFileOpen is never called with a blank path.
      if (!String.IsNullOrWhiteSpace(fileName) && IsFileOpen(fileName, out frame, out hierarchy, out itemID)) {
        return frame;
      }
      return null;
    }

    /// <summary>
    /// The file must be open: a null frame reaches GetDocumentFrameProperty, which throws
    /// ArgumentNullException.
    /// </summary>
    public static string GetDocumentMoniker(string fileName) {
      return GetDocumentMoniker(GetDocumentFrame(fileName));
    }

    /// <summary>
    /// Reads the frame's moniker, normally the document's full path, and returns an empty string
    /// when the property fails or is not a string.
    /// </summary>
    public static string GetDocumentMoniker(IVsWindowFrame docFrame) {
      object value = GetDocumentFrameProperty(docFrame, (int)__VSFPROPID.VSFPROPID_pszMkDocument, false);
      return (value is string) ? value.ToString() : string.Empty;
    }

    public static string GetDocumentCaption(string fileName) {
      return GetDocumentCaption(GetDocumentFrame(fileName));
    }

    /// <summary>
    /// Reads the owner caption rather than the window caption; returns an empty string when the
    /// property is missing or not a string.
    /// </summary>
    public static string GetDocumentToolTip(IVsWindowFrame docFrame) {
      object value = GetDocumentFrameProperty(docFrame, (int)__VSFPROPID.VSFPROPID_OwnerCaption, false);  //VSFPROPID_OwnerCaption
      return (value as string) ?? string.Empty;
    }

    /// <summary>
    /// Trailing asterisks are stripped so that the dirty marker for unsaved changes does not end up
    /// in labels: "Form1.cs*" becomes "Form1.cs".
    /// </summary>
    public static string GetDocumentCaption(IVsWindowFrame docFrame) {
      object value = GetDocumentFrameProperty(docFrame, (int)__VSFPROPID.VSFPROPID_Caption, false);  //VSFPROPID_Caption
      return (value is string) ? (value.ToString().TrimEnd(new[] { '*' })) : string.Empty;
    }

    public static IType GetDocumentView<IType>(IVsWindowFrame docFrame)
    where IType : class {
      return GetDocumentView<IType>(docFrame, false);
    }

    /// <summary>
    /// Reads the frame's DocView object and casts it with as, so a view of another type yields null
    /// even when the property read succeeded.
    /// </summary>
    public static IType GetDocumentView<IType>(IVsWindowFrame docFrame, bool isThrowException)
    where IType : class {
      return GetDocumentFrameProperty(docFrame, (int)__VSFPROPID.VSFPROPID_DocView, isThrowException) as IType;
    }

    public static IType GetDocumentData<IType>(IVsWindowFrame docFrame)
    where IType : class {
      return GetDocumentData<IType>(docFrame, false);
    }

    /// <summary>
    /// Same as GetDocumentView but for the DocData object, which holds the document's data, such as
    /// the text buffer for text editors.
    /// </summary>
    public static IType GetDocumentData<IType>(IVsWindowFrame docFrame, bool isThrowException)
    where IType : class {
      return GetDocumentFrameProperty(docFrame, (int)__VSFPROPID.VSFPROPID_DocData, isThrowException) as IType;
    }

    /// <summary>
    /// Returns Guid.Empty when the frame has no editor type or the call fails; a null frame throws.
    /// </summary>
    public static Guid GetDocumentEditorTypeGuid(IVsWindowFrame docFrame) {
      return GetDocumentFrameGuidProperty(docFrame, (int)__VSFPROPID.VSFPROPID_guidEditorType);
    }

    public static IVsPersistHierarchyItem GetDocumentHierarchyItem(IVsWindowFrame docFrame) {
      return GetDocumentHierarchyItem(docFrame, false);
    }

    /// <summary>
    /// Reads the frame's hierarchy object and returns it only if it also implements
    /// IVsPersistHierarchyItem.
    /// </summary>
    public static IVsPersistHierarchyItem GetDocumentHierarchyItem(IVsWindowFrame docFrame, bool isThrowException) {
      return GetDocumentFrameProperty(docFrame, (int)__VSFPROPID.VSFPROPID_Hierarchy, isThrowException) as IVsPersistHierarchyItem;
    }

    public static uint GetDocumentItemID(IVsWindowFrame docFrame) {
      return GetDocumentItemID(docFrame, false);
    }

    public static uint GetDocumentItemID(IVsWindowFrame docFrame, bool isThrowException) {
      // Convert.ToUInt32 turns a failed read, which yields null, into 0, so a result of 0 can also
      // mean that the lookup failed.
      return Convert.ToUInt32(GetDocumentFrameProperty(docFrame, (int)__VSFPROPID.VSFPROPID_ItemID, isThrowException));
    }

    /// <summary>
    /// A frame with no parent window handle is treated as having no parent frame, and the
    /// ParentFrame property is then not read at all.
    /// </summary>
    public static IVsWindowFrame GetDocumentParentFrame(IVsWindowFrame docFrame) {
      // The null check matters because GetDocumentFrameProperty throws on a null frame.
      if ((docFrame == null) || (GetDocumentParentHwnd(docFrame) == IntPtr.Zero)) {
        return null;
      }
      return GetDocumentFrameProperty(docFrame, (int)__VSFPROPID2.VSFPROPID_ParentFrame, false) as IVsWindowFrame;
    }

    /// <summary>
    /// Returns IntPtr.Zero for a null frame and, since Convert.ToInt32(null) is 0, also when the
    /// property cannot be read.
    /// </summary>
    public static IntPtr GetDocumentParentHwnd(IVsWindowFrame docFrame) {
      if (docFrame == null) {
        return IntPtr.Zero;
      }
      return new IntPtr(Convert.ToInt32(GetDocumentFrameProperty(docFrame, (int)__VSFPROPID2.VSFPROPID_ParentHwnd, false)));
    }

    /// <summary>
    /// Tries the frame's DocView first and falls back to asking the frame's view for the
    /// IVsCodeWindow interface; null means neither worked.
    /// </summary>
    public static IVsCodeWindow GetCodeWindow(IVsWindowFrame docFrame) {
      IVsCodeWindow codeWindow = GetDocumentView<IVsCodeWindow>(docFrame);
      if (codeWindow != null) {
        return codeWindow;
      }
      // Hosted editors whose DocView is a wrapper can still expose a code window through
      // QueryViewInterface.
      return GetCachedInterface<IVsCodeWindow>(docFrame);
    }

    /// <summary>
    /// Tries three sources in turn: the frame's DocData, the view's IVsTextLines interface, and the
    /// buffer of the code window; returns null when all three fail.
    /// </summary>
    public static IVsTextLines GetTextBuffer(IVsWindowFrame docFrame) {
      IVsTextLines textLines = GetDocumentData<IVsTextLines>(docFrame);
      if (textLines != null) {
        return textLines;
      }
      textLines = GetCachedInterface<IVsTextLines>(docFrame);
      if (textLines != null) {
        return textLines;
      }
      // GetCodeWindow repeats its own two lookups here, so this last step reaches the buffer
      // through the code window when DocData is not a text buffer.
      IVsCodeWindow codeWindow = GetCodeWindow(docFrame);
      if (codeWindow != null) {
        if (ErrorHandler.Succeeded(codeWindow.GetBuffer(out textLines))) {
          return textLines;
        }
      }
      return null;
    }

    /// <summary>
    /// Asks the view for IVsTextView first, then falls back to the code window's primary view; the
    /// secondary view of a split window is not returned.
    /// </summary>
    public static IVsTextView GetTextView(IVsWindowFrame docFrame) {
      IVsTextView textView = GetCachedInterface<IVsTextView>(docFrame);
      if (textView != null) {
        return textView;
      }
      IVsCodeWindow codeWindow = GetCodeWindow(docFrame);
      if (codeWindow != null) {
        if (ErrorHandler.Succeeded(codeWindow.GetPrimaryView(out textView))) {
          return textView;
        }
      }
      return null;
    }

    /// <summary>
    /// Looks up the WPF view through EditorServices, then reads the IVsTextView adapter that the
    /// editor stores in the view's property bag; null if either step finds nothing.
    /// </summary>
    public static IVsTextView GetTextView(string documentFilePath) {
      IWpfTextView docView = null;
      IVsTextView textView = null;
      docView = EditorServices.GetInstance().GetDocumentView(documentFilePath);
      if (docView != null) {
        // TryGetProperty leaves textView null when the view carries no adapter entry.
        docView.Properties.TryGetProperty(typeof(IVsTextView), out textView);
      }
      return textView;
    }

    /// <summary>
    /// Goes through the one-entry cache, so repeated calls for the same frame skip the adapter
    /// lookups.
    /// </summary>
    public static IWpfTextView GetWpfTextView(IVsWindowFrame frame) {
      return WpfViewCache.GetCachedWpfTextView(frame);
    }

    /// <summary>
    /// Converts a legacy text view adapter to its WPF view through the MEF adapter factory; null
    /// for a null adapter or when the component model or factory is unavailable.
    /// </summary>
    public static ITextView GetWpfTextView(IVsTextView viewAdapter) {
      if (viewAdapter != null) {
        // Reads the field directly, so Initialize must have run or this line throws.
        IComponentModel componentModel = serviceProvider.GetService(typeof(SComponentModel)) as IComponentModel;
        if (componentModel != null) {
          IVsEditorAdaptersFactoryService adapterFactory = componentModel.GetService<IVsEditorAdaptersFactoryService>();
          if (adapterFactory != null) {
            return adapterFactory.GetWpfTextView(viewAdapter);
          }
        }
      }
      return null;
    }

    public static bool SetDocumentParentFrame(IVsWindowFrame childFrame, IVsWindowFrame parentFrame) {
      return SetDocumentParentFrame(childFrame, parentFrame, false);
    }

    /// <summary>
    /// Writes the ParentFrame property of the child frame; returns false on failure unless
    /// isThrowException turns the failure into an exception.
    /// </summary>
    public static bool SetDocumentParentFrame(IVsWindowFrame childFrame, IVsWindowFrame parentFrame, bool isThrowException) {
      return SetDocumentFrameProperty(childFrame, (int)__VSFPROPID2.VSFPROPID_ParentFrame, parentFrame, isThrowException);
    }

    public static bool SetDocumentParentHwnd(IVsWindowFrame childFrame, IntPtr hwnd) {
      return SetDocumentParentHwnd(childFrame, hwnd, false);
    }

    /// <summary>
    /// The handle is boxed as IntPtr and passed to SetProperty unchanged.
    /// </summary>
    public static bool SetDocumentParentHwnd(IVsWindowFrame childFrame, IntPtr hwnd, bool isThrowException) {
      return SetDocumentFrameProperty(childFrame, (int)__VSFPROPID2.VSFPROPID_ParentHwnd, hwnd, isThrowException);
    }

    public static bool SetDocumentViewHelper(IVsWindowFrame docFrame, object viewHelper) {
      return SetDocumentViewHelper(docFrame, viewHelper, false);
    }

    /// <summary>
    /// Attaches an arbitrary helper object to the frame's ViewHelper property.
    /// </summary>
    public static bool SetDocumentViewHelper(IVsWindowFrame docFrame, object viewHelper, bool isThrowException) {
      return SetDocumentFrameProperty(docFrame, (int)__VSFPROPID.VSFPROPID_ViewHelper, viewHelper, isThrowException);
    }

    /// <summary>
    /// Does nothing when the file is not open; the boolean result of the setter is dropped.
    /// </summary>
    public static void SetFileIsNewUnsavedItem(string fileName, bool isNewFile) {
      IVsUIHierarchy hierarchy;
      uint itemID;
      if (IsFileOpen(fileName, out hierarchy, out itemID))
        SetUIHierarchyIsNewUnsavedItem(hierarchy, itemID, isNewFile);
    }

    /// <returns>Returns "true" otherwise "false" if action was failed</returns>
    public static bool SetUIHierarchyIsNewUnsavedItem(IVsUIHierarchy pUIHier, uint itemID, bool isNew) {
      // Overload that reports failure as false instead of throwing.
      return SetUIHierarchyIsNewUnsavedItem(pUIHier, itemID, isNew, false);
    }

    /// <returns>Returns "true" otherwise "false" if action was failed</returns>
    public static bool SetUIHierarchyIsNewUnsavedItem(IVsUIHierarchy pUIHier, uint itemID, bool isNew, bool isThrowException) {
      return SetUIHierarchyProperty(pUIHier, itemID, (int)__VSHPROPID.VSHPROPID_IsNewUnsavedItem, isNew, isThrowException);
    }

    /// <summary>
    /// Use only for solution items.
    /// </summary>
    public static bool SetUIHierarchyName(IVsUIHierarchy pUIHier, uint itemID, string name) {
      // Overload that reports failure as false instead of throwing.
      return SetUIHierarchyName(pUIHier, itemID, name, false);
    }

    /// <summary>
    /// Use only for solution items.
    /// </summary>
    public static bool SetUIHierarchyName(IVsUIHierarchy pUIHier, uint itemID, string name, bool isThrowException) {
      return SetUIHierarchyProperty(pUIHier, itemID, (int)__VSHPROPID.VSHPROPID_Name, name, isThrowException);
    }

    public static bool SetUIHierarchyCaption(IVsUIHierarchy pUIHier, uint itemID, string caption) {
      return SetUIHierarchyCaption(pUIHier, itemID, caption, false);
    }

    public static bool SetUIHierarchyCaption(IVsUIHierarchy pUIHier, uint itemID, string caption, bool isThrowException) {
      return SetUIHierarchyProperty(pUIHier, itemID, (int)__VSHPROPID.VSHPROPID_Caption, caption, isThrowException);
    }

    /// <summary>
    /// Finds the hierarchy item from the frame's moniker and sets its caption; false when the file
    /// is not open, because &amp;&amp; skips the setter then.
    /// </summary>
    public static bool SetUIHierarchyCaption(IVsWindowFrame docFrame, string caption, bool isThrowException) {
      IVsUIHierarchy hierarchy;
      uint itemID;
      var fileName = GetDocumentMoniker(docFrame);
      return IsFileOpen(fileName, out hierarchy, out itemID) &&
        SetUIHierarchyCaption(hierarchy, itemID, caption, isThrowException);
    }

    public static bool SetUIHierarchyOnlyItemCaptionShowing(IVsUIHierarchy pUIHier, uint itemID, bool value) {
      return SetUIHierarchyOnlyItemCaptionShowing(pUIHier, itemID, value, false);
    }

    /// <summary>
    /// Writes the ShowOnlyItemCaption hierarchy property, which controls whether only the item
    /// caption is shown.
    /// </summary>
    public static bool SetUIHierarchyOnlyItemCaptionShowing(IVsUIHierarchy pUIHier, uint itemID, bool value, bool isThrowException) {
      return SetUIHierarchyProperty(pUIHier, itemID, (int)__VSHPROPID.VSHPROPID_ShowOnlyItemCaption, value, isThrowException);
    }

    /// <param name="text">Specifies the description of command.
    /// If this parameter is null string then this method does nothing.</param>
    public static void SetVsCommandText(String text, ref IntPtr pCmdText) {
      // Writes into the caller's OLECMDTEXT only when the pointer is set, the text is non-empty,
      // the caller asked for the command name, and the buffer holds more than one character.
      if ((pCmdText != IntPtr.Zero) && (!String.IsNullOrEmpty(text))) {
        OLECMDTEXT statusText = (OLECMDTEXT)Marshal.PtrToStructure(pCmdText, typeof(OLECMDTEXT));
        // The cwBuf > 1 test leaves room for at least one character plus the terminating null.
        if ((statusText.cmdtextf == (uint)OLECMDTEXTF.OLECMDTEXTF_NAME) && (statusText.cwBuf > 1)) {
          //Copy the text in the cmdtext.
          char[] statusTextCharArray = text.ToCharArray();

          //We need to truncate the text only if it is longer than the maximum allowed by the the statusbar minus 1 for the NULL.
          Array.Resize(ref statusTextCharArray, statusTextCharArray.Length + 1);
          // Absolute addresses of the count and character fields inside the unmanaged struct, so
          // they can be written in place rather than marshalling the whole struct back.
          long offsetOfCwActual = (long)pCmdText + (long)Marshal.OffsetOf(typeof(OLECMDTEXT), "cwActual");
          long offsetOfRgwz = (long)pCmdText + (long)Marshal.OffsetOf(typeof(OLECMDTEXT), "rgwz");
          // The copy length counts the added null slot and is capped by the buffer. For "Open"
          // with cwBuf 3: the array is 5 long, the copy is 3, and index 2 becomes a null, giving
          // "Op" plus the terminator, and cwActual is 3.
          int itemToCopyLength = (int)Math.Min(statusText.cwBuf, statusTextCharArray.Length);
          // We use statusTextCharArray.Length() here instead of text.Length() because we took the
          // trouble to NULL truncate the text if it is too long.
          statusTextCharArray[itemToCopyLength - 1] = '\0';
          
          // Only itemToCopyLength characters are written, so a longer text never writes past
          // cwBuf.
          Marshal.Copy(statusTextCharArray, 0, (IntPtr)offsetOfRgwz, itemToCopyLength);
          // cwActual receives the number of characters written, including the terminating null.
          Marshal.WriteInt32((IntPtr)offsetOfCwActual, itemToCopyLength);
        }
      }
    }

    public static bool ValidateFilesBeforeCompare(String file) {
      return ValidateFilesBeforeCompare(new String[] { file });
    }

    /// <summary>
    /// Returns true when a comparison may start; it returns false, after telling the user why, on a
    /// bad path, duplicate names, a solution or project file, or an editor the user declined to
    /// close or that stayed open.
    /// </summary>
    public static bool ValidateFilesBeforeCompare(params string[] files) {
      // A null or empty array is an argument error, while an array that holds only empty names is
      // accepted below.
      if ((files == null) || (files.Length == 0)) {
        throw new ArgumentException("Compared file list is empty.");
      }

      int i;

      //Skip empty file names
      string errMessage;

      // Empty names are dropped first, so every later check sees only real paths.
      List<string> existedFiles = new List<string>(files.Length);
      foreach (var file in files) {
        if (!String.IsNullOrEmpty(file)) {
          existedFiles.Add(file);
        }
      }
      // With no names left there is nothing to validate, so the comparison is allowed.
      if (existedFiles.Count == 0) {
        return true;
      }
      files = existedFiles.ToArray();

      //Validate that all compared file names are valid paths
      foreach (var file in files) {
        errMessage = string.Empty;
        // IsValidFileName shows Path.GetFullPath's own exception message, for example one about
        // illegal characters.
        if (!String.IsNullOrEmpty(file) && (!IsValidFileName(file, out errMessage))) {
          MessageBox.Show(errMessage);
          return false;
        }
      }

      //Validate that there are no duplicate files among the compared files
      for (i = 0; i < files.Length; i++) {
        for (int j = i + 1; j < files.Length; j++) {
          // Compares the names as given, ignoring case, so "C:\A.cs" and "c:\a.cs" count as the
          // same file, while the check here does not normalize the paths themselves.
          if (String.Equals(files[i], files[j], StringComparison.CurrentCultureIgnoreCase)) {
            MessageBox.Show("An attempt was made to cancel a comparison of the same files. Select different files for comparison.");
            return false;
          }
        }
      }

      //Validate that there are no files from the solution being modified
      foreach (var file in files) {
        // The solution service is fetched again for each file and passed on; IsDocumentAccessible
        // returns false for the solution file or a project file.
        var vsSolution = serviceProvider.GetService(typeof(SVsSolution)) as IVsSolution2;
        if (!IsDocumentAccessible(vsSolution, file)) {
          MessageBox.Show(String.Format("Unable to open a file \"{0}\" for comparison. Please close a solution and retry your attempt.", Path.GetFileName(file)));
          return false;
        }
      }

      //Validate that all compared files are opened in the Source Editor
      IVsWindowFrame[] openedDocFrames = new IVsWindowFrame[files.Length];
      // Parallel arrays indexed like files: the frame found for each file and whether that open
      // editor blocks the comparison.
      bool[] isFileOpeningProhibited = new bool[files.Length];
      bool areAllDocsClosed = true;
      for (i = 0; i < files.Length; i++) {
        // ValidateOpenedDocument returns true for a file that is open in an editor that cannot be
        // cloned or lacks default editor support; its frame is kept for the close step below.
        isFileOpeningProhibited[i] = ValidateOpenedDocument(files[i], out openedDocFrames[i]);
        if (isFileOpeningProhibited[i]) {
          areAllDocsClosed = false;
        }
      }

      // No blocking editor means no prompt is needed.
      if (areAllDocsClosed) {
        return true;
      }

      List<string> closedFileNames = new List<string>();
      for (i = 0; i < files.Length; i++) {
        if (isFileOpeningProhibited[i]) {
          closedFileNames.Add(Path.GetFileName(files[i]));
        }
      }

      // The names of the blocking files are joined with commas into one Yes/No prompt.
      string message = String.Format("Source Editor documents '{0}' must be closed before comparison can start\n\nClose opened documents and proceed comparison?", String.Join(",", closedFileNames.ToArray()), (closedFileNames.Count > 1) ? "s" : String.Empty);
      DialogResult result = MessageBox.Show(message, String.Empty, MessageBoxButtons.YesNo);
      if (result == DialogResult.Yes) {
        for (i = 0; i < files.Length; i++) {
          if (isFileOpeningProhibited[i]) {
            // A failing CloseFrame, for instance when the user cancels a save prompt, aborts the
            // whole validation.
            if (!ErrorHandler.Succeeded(openedDocFrames[i].CloseFrame(CompareCloseFrameOptions))) {
              return false;
            } else {
              // After a successful close, the frame's moniker is read again; if the file still
              // maps to this same frame, the document did not actually close.
              var file = GetDocumentMoniker(openedDocFrames[i]);
              if (!string.IsNullOrEmpty(file)) {
                // Reference equality with the stored frame is how a frame that survived the close
                // is detected.
                if (GetDocumentFrame(file) == openedDocFrames[i])
                  return false; // document not closed
              }
            }
          }
        }
        // Every blocking editor is now closed, so the comparison can go ahead.
        return true;
      }

      // The user answered No, so no editor is closed.
      return false;
    }

    /// <summary>
    /// A frame counts as clonable only when VsLanguageServiceUtils reports that it supports opening
    /// a new window on the same document.
    /// </summary>
    public static bool IsCloneOperationSupported(IVsWindowFrame docFrame) {
      // supports the new window operation
      if (VsLanguageServiceUtils.IsNewWindowSupported(docFrame)) {
        return true;
      }

      return false;
    }

    /// <summary>
    /// True only when the file is open and its hierarchy item reports the boolean IsNewUnsavedItem
    /// as true; a missing or non-boolean value gives false.
    /// </summary>
    public static bool IsOpenedFileNew(string fileName) {
      IVsUIHierarchy vsHierarchy;
      uint itemIdx;

      if (IsFileOpen(fileName, out vsHierarchy, out itemIdx) && vsHierarchy != null) {
        object isNew = GetUIHierarchyProperty(vsHierarchy, itemIdx, (int)__VSHPROPID.VSHPROPID_IsNewUnsavedItem);
        return (isNew is bool) && ((bool)isNew);
      }
      return false;
    }

    /// <summary>
    /// Asks the shell whether the moniker belongs to a project: a result of zero maps to false and
    /// any other status to true. A failing HRESULT is thrown as an exception instead.
    /// </summary>
    public static bool IsDocumentExists(string moniker) {
      IVsUIShellOpenDocument openDoc = serviceProvider.GetService(typeof(SVsUIShellOpenDocument)) as IVsUIShellOpenDocument;
      int result;
      IVsUIHierarchy pHier;
      uint itemId;
      Microsoft.VisualStudio.OLE.Interop.IServiceProvider oleServiceProvider;
      ErrorHandler.ThrowOnFailure(openDoc.IsDocumentInAProject(moniker, out pHier, out itemId, out oleServiceProvider, out result));

      return (0 != result);
    }

    /// <summary>
    /// The &amp;&amp; chain stops at the first failing lookup, so a frame with no code window never
    /// has its buffer or view queried.
    /// </summary>
    public static bool IsFrameSupported(IVsWindowFrame docFrame) {
      return docFrame != null &&
        GetCodeWindow(docFrame) != null &&
        GetTextBuffer(docFrame) != null &&
        GetTextView(docFrame) != null;
    }

    /// <summary>
    /// Uses the current solution service; Initialize must have run.
    /// </summary>
    public static bool IsDocumentAccessible(string moniker) {
      var vsSolution = serviceProvider.GetService(typeof(SVsSolution)) as IVsSolution2;
      return IsDocumentAccessible(vsSolution, moniker);
    }

    /// <summary>
    /// Returns false when the moniker names the open solution file or any project file in it, both
    /// compared as lowercased full paths; everything else, including any file when no solution is
    /// open, is accessible.
    /// </summary>
    public static bool IsDocumentAccessible(IVsSolution2 vsSolution, string moniker) {
      // Path.GetFullPath throws for an invalid path, so callers pass names that already passed
      // IsValidFileName.
      string monikerFullPath = Path.GetFullPath(moniker).ToLower();

      string solutionDirectory, solutionUserOptionsFile, solutionFile;
      // An empty solutionFile means no solution is loaded, and then the method returns true
      // without checking projects.
      vsSolution.GetSolutionInfo(out solutionDirectory, out solutionFile, out solutionUserOptionsFile);
      if (!String.IsNullOrEmpty(solutionFile)) {
        if (monikerFullPath.Equals(Path.GetFullPath(solutionFile).ToLower())) {
          return false;
        }

        //Do NOT call IVsSolution2.GetAllProjectRelatedFilesInSolution, because it can return files that no longer exist, but are still cached by the VS...

        uint projectFilesCount;
        // The first call, with a zero count and a null array, only gets the number of project
        // files; the second call fills an array of that size.
        vsSolution.GetProjectFilesInSolution(0, 0, null, out projectFilesCount);
        string[] projectsFiles = new string[projectFilesCount];
        vsSolution.GetProjectFilesInSolution(0, projectFilesCount, projectsFiles, out projectFilesCount);
        // Entries the solution returns empty are skipped, and entries whose full path cannot be
        // built are ignored by the catch.
        foreach (string projectFile in projectsFiles) {
          try {
            if (!String.IsNullOrEmpty(projectFile) && monikerFullPath.Equals(Path.GetFullPath(projectFile).ToLower())) {
              return false;
            }
          } catch {
            //Ignore ArgumentException "Illegal characters in path" for some files in the "projectsFiles" list.
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Determines code compare frame.
    /// </summary>
    public static bool IsCodeCompareFrame(IVsWindowFrame frame) {
      // A frame belongs to the comparison editor when it has a parent frame, found through a
      // non-zero parent window handle, and that parent's editor type GUID matches the factory
      // GUID.
      if (frame != null) {
        IVsWindowFrame parentFrame = GetDocumentParentFrame(frame);
        if (parentFrame != null) {
          Guid editorGuid = GetDocumentEditorTypeGuid(parentFrame);
          if (editorGuid == CodeCompareEditorFactoryGuid) {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Copies each snapshot line into a string array of the same length; lines that cannot be read
    /// stay empty strings, so the array length always equals LineCount.
    /// </summary>
    public static string[] GetTextArrayFromSnapshot(ITextSnapshot text) {
      // A snapshot with zero lines is rejected with an exception, not returned as an empty array.
      if (text.LineCount == 0) {
        throw new ArgumentException("Text is an empty array", "text");
      }

      //filter lines that returned null
      var stringText = new string[text.LineCount];
      for (int i = 0; i < stringText.Length; i++) {
        stringText[i] = String.Empty;
        // Each slot starts as an empty string, so a null line or a failed read still leaves a
        // non-null entry.
        if (i < text.LineCount) {
          try {
            ITextSnapshotLine vsTextLine = text.GetLineFromLineNumber(i);
            if (vsTextLine != null) {
              stringText[i] = vsTextLine.GetText() ?? String.Empty;
            }
          } catch (ArgumentOutOfRangeException ex) {
            // Only an out-of-range error about lineNumber is reported and tolerated; the same
            // exception type from another parameter is rethrown.
            if (ex.ParamName == "lineNumber") {
              VsOperationFailedProvider.HandleException(ex, "A line number for reading the row text from the WPF editor's line number calculator has become invalid");
            } else {
              throw;
            }
          }
        }
      }
      return stringText;
    }

    /// <summary>
    /// Finds the first instance of the tool window with the given GUID and creates it when
    /// forceCreate is set; the HRESULT is ignored, so null means not found or not created.
    /// </summary>
    public static IVsWindowFrame GetToolWindowFrame(Guid toolWindowGuid, bool forceCreate) {
      IVsUIShell vsUIShell = ServiceProvider.GetService(typeof(SVsUIShell)) as IVsUIShell;
      if (vsUIShell != null) {
        // FTW_fFindFirst is always included, and FTW_fForceCreate is added only on request.
        __VSFINDTOOLWIN findToolWinOptions = __VSFINDTOOLWIN.FTW_fFindFirst;
        if (forceCreate) {
          findToolWinOptions |= __VSFINDTOOLWIN.FTW_fForceCreate;
        }
        IVsWindowFrame vsWindowFrame;
        vsUIShell.FindToolWindow((uint)findToolWinOptions, ref toolWindowGuid, out vsWindowFrame);
        return vsWindowFrame;
      }

      return null;
    }

    /// <summary>
    /// Closes all opened source editor documents.
    /// </summary>
    public static void CloseAllDocuments() {
      // Walks the running document table one cookie at a time and closes the window frame of each
      // document that has one; documents without a frame are skipped.
      IVsRunningDocumentTable runningDocTable = serviceProvider.GetService(typeof(IVsRunningDocumentTable)) as IVsRunningDocumentTable;

      if (runningDocTable != null) {
        IEnumRunningDocuments runningDocEnum = null;
        runningDocTable.GetRunningDocumentsEnum(out runningDocEnum);

        IntPtr pData = IntPtr.Zero;

        uint[] cookie = new uint[1];
        uint fetched;
        // Next returns 0 (S_OK) with fetched 1 for each cookie; the loop stops at the end of the
        // table or on an error.
        while (0 == runningDocEnum.Next(1, cookie, out fetched) && 1 == fetched) {
          // Get the document's attributes so we can get the document's moniker.
          pData = IntPtr.Zero;
          try {
            uint grfRDTFlags;
            uint dwReadLocks;
            uint dwEditLocks;
            string documentMoniker;
            uint itemId;
            IVsHierarchy hierarchy;
            runningDocTable.GetDocumentInfo(cookie[0], out grfRDTFlags, out dwReadLocks, out dwEditLocks, out documentMoniker, out hierarchy, out itemId, out pData);

            // The moniker is turned back into a frame, and documents that are not open in a window
            // yield null.
            IVsWindowFrame frame = GetDocumentFrame(documentMoniker);
            if (frame != null) {
              frame.CloseFrame(CloseAllFrameOptions);
            }
          } finally {
            // GetDocumentInfo returns the document data pointer with an added reference, which is
            // released here even when the lookup throws.
            if (pData != IntPtr.Zero) {
              Marshal.Release(pData);
            }
          }
        }
      }
    }

    /// <summary>
    /// Looks up the text document behind a WPF view, or returns null for a null view or buffer, or
    /// when neither buffer carries one.
    /// </summary>
    public static ITextDocument GetDocumentFromWpfView(IWpfTextView wpfTextView) {
      if (wpfTextView == null || wpfTextView.TextBuffer == null) {
        return null;
      }

      ITextDocument document;
      wpfTextView.TextBuffer.Properties.TryGetProperty(typeof(ITextDocument), out document);

      // If it failed, try the document data buffer.
      if (document == null && wpfTextView.TextDataModel != null && wpfTextView.TextDataModel.DocumentBuffer != null) {
        // The view's own buffer can differ from the document buffer, for example in projection
        // views, so the document buffer's property bag is checked too.
        wpfTextView.TextDataModel.DocumentBuffer.Properties.TryGetProperty(typeof(ITextDocument), out document);
      }

      return document;
    }

    /// <summary>
    /// Maps a running document table cookie to its window frame; null when the table is
    /// unavailable, the entry has no document data, or the document is not open in a frame.
    /// </summary>
    public static IVsWindowFrame GetFrameByCookie(uint docCookie) {
      IVsRunningDocumentTable runningDocTable = serviceProvider.GetService(typeof(IVsRunningDocumentTable)) as IVsRunningDocumentTable;
      if (runningDocTable == null) {
        return null;
      }
      uint grfFlags, readLocks, editLocks, itemId;
      string moniker;
      IVsHierarchy hierarchy;
      IntPtr punkDocData;
      // The HRESULT is ignored, so an unknown cookie shows up as a zero punkDocData and gives null
      // below.
      runningDocTable.GetDocumentInfo(docCookie, out grfFlags, out readLocks, out editLocks, out moniker, out hierarchy, out itemId, out punkDocData);

      // Decrement the refCount on punkDocData by 1 as required by the shell.
      IVsWindowFrame result;
      // The frame lookup sits inside try/finally so that the added reference is released even when
      // GetDocumentFrame throws.
      if (punkDocData != IntPtr.Zero) {
        try {
          result = GetDocumentFrame(moniker);
        } finally {
          Marshal.Release(punkDocData);
        }
      } else {
        return null;
      }
      return result;
    }

    /// <summary>
    /// Collects every cookie in the running document table into a set, which is empty when the
    /// table or its enumerator is unavailable.
    /// </summary>
    public static ISet<uint> GetOpenedDocumentCookies() {
      HashSet<uint> result = new HashSet<uint>();
      IVsRunningDocumentTable runningDocTable = serviceProvider.GetService(typeof(IVsRunningDocumentTable)) as IVsRunningDocumentTable;
      uint[] cookie = new uint[1];

      if (runningDocTable != null) {
        IEnumRunningDocuments runningDocEnum;
        if ((runningDocTable.GetRunningDocumentsEnum(out runningDocEnum) == VSConstants.S_OK) && (runningDocEnum != null)) {
          uint fetched;
          // Same termination rule as in CloseAllDocuments: stop unless Next returned S_OK with
          // exactly one cookie.
          while (0 == runningDocEnum.Next(1, cookie, out fetched) && 1 == fetched) {
            result.Add(cookie[0]);
          }
        }
      }

      return result;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Returns true, meaning the file must be closed before comparing, only when the file is open
    /// and its frame either cannot be cloned or lacks default editor support. The frame is returned
    /// through outputFrame whenever the file is open, even when it does not block.
    /// </summary>
    static bool ValidateOpenedDocument(string fileName, out IVsWindowFrame outputFrame) {
      outputFrame = null;

      if (string.IsNullOrEmpty(fileName))
        return false;

      outputFrame = GetDocumentFrame(fileName);

      // A file that is not open never blocks, and outputFrame stays null for it.
      if (outputFrame != null) {
        if (!IsCloneOperationSupported(outputFrame)) {
          return true;
        }
        if (!VsLanguageServiceUtils.IsDefaultEditorSupported(outputFrame)) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Returns true only when the shell finds the document open in some view, using LOGVIEWID_Any;
    /// any exception from the lookup is treated as not open, with all outputs cleared.
    /// </summary>
    static bool IsFileOpen(string fileName, out IVsWindowFrame frame, out IVsUIHierarchy hierarchy, out uint itemID) {
      try {
        // When the shell reports the document as not open, only frame is forced to null, and
        // hierarchy and itemID keep whatever values the call wrote.
        if (!Microsoft.VisualStudio.Shell.VsShellUtilities.IsDocumentOpen(serviceProvider, fileName, VSConstants.LOGVIEWID_Any, out hierarchy, out itemID, out frame)) {
          frame = null;
        }
      } catch {
        frame = null;
        hierarchy = null;
        itemID = 0;
      }
      return (frame != null);
    }

    /// <summary>
    /// Overload for callers that need only the hierarchy item and its ID.
    /// </summary>
    static bool IsFileOpen(string fileName, out IVsUIHierarchy hierarchy, out uint itemID) {
      IVsWindowFrame frame;
      return IsFileOpen(fileName, out frame, out hierarchy, out itemID);
    }

    /// <summary>
    /// A path counts as valid when Path.GetFullPath accepts it; the file need not exist, and the
    /// exception message becomes the error text.
    /// </summary>
    static bool IsValidFileName(string path, out string error) {
      error = null;
      try {
        Path.GetFullPath(path);
      } catch (Exception ex) {
        error = ex.Message;
        return false;
      }
      return true;
    }

    /// <summary>
    /// A null frame always throws. When isThrowException is false, both exceptions and failing
    /// HRESULTs turn into a null result; when it is true, exceptions are rethrown and failing
    /// HRESULTs are thrown by ThrowOnFailure.
    /// </summary>
    static object GetDocumentFrameProperty(IVsWindowFrame frame, int propertyID, bool isThrowException) {
      if (frame == null) {
        throw new ArgumentNullException("This operation requires that 'frame' is not null");
      }

      object propValue;
      int result;
      try {
        result = frame.GetProperty(propertyID, out propValue);
      } catch (Exception ex) {
        // Rethrowing here lets callers that pass true tell an interop failure apart from a
        // property that is simply absent.
        if (isThrowException) {
          throw ex;
        } else {
          return null;
        }
      }

      // With isThrowException true, a failing HRESULT ends the method here, so the null check
      // below only matters for the non-throwing path.
      if (isThrowException) {
        ErrorHandler.ThrowOnFailure(result);
      }
      // A property read that fails without throwing still returns null, so callers cannot tell it
      // apart from a property whose value is null.
      if (!ErrorHandler.Succeeded(result)) {
        return null;
      }
      return propValue;
    }

    /// <summary>
    /// Always non-throwing after the null check: a failing HRESULT or any exception yields null.
    /// </summary>
    static object GetUIHierarchyProperty(IVsUIHierarchy uiHierarchy, uint itemId, int propertyId) {
      if (uiHierarchy == null) {
        throw new ArgumentNullException("This operation requires that 'uiHierarchy' is not null");
      }

      try {
        object result;
        // The result is returned only on success, so a failed read never leaks a partial value.
        if (ErrorHandler.Succeeded(uiHierarchy.GetProperty(itemId, propertyId, out result))) {
          return result;
        }
      } catch {
      }
      return null;
    }

    /// <summary>
    /// Same pattern as GetUIHierarchyProperty, with Guid.Empty standing for failure.
    /// </summary>
    static Guid GetDocumentFrameGuidProperty(IVsWindowFrame frame, int propertyID) {
      if (frame == null) {
        throw new ArgumentNullException("This operation requires that 'frame' is not null");
      }

      try {
        Guid result;
        if (ErrorHandler.Succeeded(frame.GetGuidProperty(propertyID, out result))) {
          return result;
        }
      } catch {
      }
      return Guid.Empty;
    }

    /// <summary>
    /// Returns true on success. Failure gives false, or, with isThrowException, the caught
    /// exception or an exception built from the failing HRESULT.
    /// </summary>
    static bool SetDocumentFrameProperty(IVsWindowFrame frame, int propertyID, object propertyValue, bool isThrowException) {
      if (frame == null) {
        throw new ArgumentNullException("This operation requires that 'frame' is not null");
      }

      int result;
      try {
        result = frame.SetProperty(propertyID, propertyValue);
      } catch (Exception ex) {
        if (isThrowException) {
          throw ex;
        } else {
          return false;
        }
      }

      // ThrowOnFailure throws only for failing HRESULTs, so a success code falls through to return
      // true.
      if (isThrowException) {
        ErrorHandler.ThrowOnFailure(result);
      }
      return ErrorHandler.Succeeded(result);
    }

    /// <summary>
    /// Mirrors SetDocumentFrameProperty for hierarchy items: a null hierarchy always throws, and
    /// other failures follow isThrowException.
    /// </summary>
    static bool SetUIHierarchyProperty(IVsUIHierarchy uiHierarchy, uint itemId, int propertyId, object propertyValue, bool isThrowException) {
      if (uiHierarchy == null) {
        throw new ArgumentNullException("This operation requires that 'uiHierarchy' is not null");
      }

      int result;
      try {
        result = uiHierarchy.SetProperty(itemId, propertyId, propertyValue);
      } catch (Exception ex) {
        if (isThrowException) {
          throw ex;
        } else {
          return false;
        }
      }

      if (isThrowException) {
        ErrorHandler.ThrowOnFailure(result);
      }
      return ErrorHandler.Succeeded(result);
    }

    /// <summary>
    /// Asks the frame's view for an interface by the GUID that the .NET type declares, and wraps
    /// the returned pointer in a runtime callable wrapper; any failure or exception yields null.
    /// </summary>
    static IType GetCachedInterface<IType>(IVsWindowFrame frame)
    where IType : class {
      if (frame == null) {
        throw new ArgumentNullException("This operation requires that 'frame' is not null");
      }

      // typeof(IType).GUID is the COM interface ID declared on the interop interface, which is
      // what QueryViewInterface expects.
      Guid typeId = typeof(IType).GUID;
      try {
        IntPtr result;
        if (ErrorHandler.Succeeded(frame.QueryViewInterface(ref typeId, out result))) {
          // The as cast returns null when the wrapper does not implement IType, instead of
          // throwing.
          return Marshal.GetObjectForIUnknown(result) as IType;
        }
      } catch {
      }
      return default(IType);
    }

    /// <summary>
    /// Walks the running document table and returns the first open frame whose DocView is of type T
    /// and matches the predicate; null when none does.
    /// </summary>
    static T FindOpenedPaneView<T>(Predicate<T> predicate)
      where T : class, IVsWindowPane {
      IVsRunningDocumentTable runningDocTable = serviceProvider.GetService(typeof(IVsRunningDocumentTable)) as IVsRunningDocumentTable;
      if (runningDocTable != null) {
        IEnumRunningDocuments enumRunningDocs = null;
        runningDocTable.GetRunningDocumentsEnum(out enumRunningDocs);
        uint[] cookie = new uint[1];
        uint fetched;
        // Documents are visited in the table's enumeration order, so with several matches the
        // first one enumerated wins.
        while (0 == enumRunningDocs.Next(1, cookie, out fetched) && 1 == fetched) {
          IntPtr pData = IntPtr.Zero;
          try {
            uint grfRDTFlags, dwReadLocks, dwEditLocks, itemId;
            string documentMoniker;
            IVsHierarchy hierarchy;
            runningDocTable.GetDocumentInfo(cookie[0], out grfRDTFlags, out dwReadLocks, out dwEditLocks, out documentMoniker, out hierarchy, out itemId, out pData);
            IVsWindowFrame frame = GetDocumentFrame(documentMoniker);
            if (frame != null) {
              // The predicate is called only for non-null views of type T.
              T view = GetDocumentView<T>(frame);
              if ((view != null) && predicate(view)) {
                return view;
              }
            }
          } finally {
            if (pData != IntPtr.Zero) {
              Marshal.Release(pData);
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Returns the cached dte when there is one; otherwise it asks the service provider but does
    /// not store the result, leaving caching to the DTE property.
    /// </summary>
    static EnvDTE._DTE GetBaseDteInstance() {
      // With no provider and no cache this returns null, which GetVSVersion handles through its
      // executable fallback.
      if (dte != null || serviceProvider == null) {
        return dte;
      }
      // Unlike the DTE property, this path skips the zombie check, so version and edition lookups
      // can run before the shell is fully up.
      return serviceProvider.GetService(typeof(EnvDTE._DTE)) as EnvDTE._DTE;
    }

    #endregion

    /// <summary>
    /// One-entry cache from the last queried frame to its WPF text view, holding both through weak
    /// references so that closed editors can still be collected.
    /// </summary>
    private static class WpfViewCache {
      /// <summary>
      /// Both weak references are replaced together, and only after a successful lookup, so a
      /// failed lookup keeps the previous entry.
      /// </summary>
      static WeakReference cachedFrameWeakRef;
      static WeakReference cachedTextViewWeakRef;

      /// <summary>
      /// Returns the cached view when the frame is the same object as the cached one and the view
      /// is still alive; otherwise it resolves frame to IVsTextView to IWpfTextView and caches the
      /// result.
      /// </summary>
      public static IWpfTextView GetCachedWpfTextView(IVsWindowFrame frame) {
        IVsWindowFrame cachedFrame = null;
        IWpfTextView cachedTextView = null;

        if (cachedFrameWeakRef != null) {
          cachedFrame = cachedFrameWeakRef.Target as IVsWindowFrame;
        }
        if (cachedTextViewWeakRef != null) {
          cachedTextView = cachedTextViewWeakRef.Target as IWpfTextView;
        }

        // Frames are compared by reference, so a different wrapper for the same window counts as a
        // cache miss.
        if ((frame == cachedFrame) && (cachedTextView != null)) {
          return cachedTextView;
        }

        // The fallback runs GetTextView and the adapter factory, and their exceptions are traced
        // rather than passed to the caller.
        try {
          IVsTextView textView = VsDocumentUtils.GetTextView(frame);
          if (textView != null) {
            IWpfTextView wpfTextView = VsDocumentUtils.GetWpfTextView(textView) as IWpfTextView;
            if (wpfTextView != null) {
              // New WeakReference objects are created instead of retargeting the old ones, and a
              // null frame can be cached this way as well.
              cachedFrameWeakRef = new WeakReference(frame);
              cachedTextViewWeakRef = new WeakReference(wpfTextView);
              return wpfTextView;
            }
          }
        } catch (Exception ex) {
          // Any failure is written to the tracer and reported as null, the same result as a frame
          // with no WPF view.
          Tracer.WriteError(ex);
          return null;
        }
        return null;
      }
    }
  }
}
