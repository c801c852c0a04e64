/*
 * Shows file, folder and WPF window dialogs modally and runs code under a wait cursor. Every
 * dialog goes through ShowDialogOnParentWindowMonitor, which takes the main window as parent,
 * picks the screen under the mouse, clears the override cursor, turns off drop on the parent,
 * counts the open dialog and cancels Storage auto-updates. It undoes all of this in a finally. WPF
 * windows are also owned by the main window and centred on that screen with a DPI correction.
 * _dialogsCount is the only state shared between calls and backs HasOpenDialogs.
 */
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Windows;
using System.Windows.Input;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Store;
using Clipboard = System.Windows.Clipboard;
using Cursor = System.Windows.Input.Cursor;

namespace Devart.ReviewAssistant
{
    /// <summary>
    /// Provides helper methods for showing dialogs.
    /// </summary>
    public static class DialogHelper
    {
        #region Fields

        /// <summary>
        /// Counts dialogs open at once, including nested ones; only ShowDialogOnParentWindowMonitor
        /// raises and lowers it.
        /// </summary>
        private static int _dialogsCount = 0;

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether there is at least one open dialog.
        /// </summary>
        public static bool HasOpenDialogs
        {
            get { return _dialogsCount > 0; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows the <see cref="OpenFileDialog"/> with all file filter.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns><c>true</c> if user was pressed "OK" button.</returns>
        public static bool SelectFile(ref string file)
        {
            return SelectFile(null, ref file);
        }

        /// <summary>
        /// Shows the <see cref="OpenFileDialog"/> with executable file filter.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns><c>true</c> if user was pressed "OK" button.</returns>
        public static bool SelectExecutableFile(ref string file)
        {
            return SelectFile("Executable files (*.exe)|*.exe", ref file);
        }

        /// <summary>
        /// Shows the <see cref="OpenFileDialog"/> with specified filter.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="file">The file.</param>
        /// <returns><c>true</c> if user was pressed "OK" button.</returns>
        public static bool SelectFile(string filter, ref string file)
        {
            using (var dlg = new System.Windows.Forms.OpenFileDialog())
            {
                // Preselection happens only when the file's directory exists. Exceptions from
                // reading the path are swallowed, and the dialog then opens without a starting
                // location.
                if (!String.IsNullOrEmpty(file))
                {
                    try
                    {
                        string path = Path.GetDirectoryName(file);
                        if (Directory.Exists(path))
                        {
                            dlg.InitialDirectory = path;
                            dlg.FileName = Path.GetFileName(file);
                        }
                    }
                    catch { }
                }

                dlg.Title = "Select File";
                if (!String.IsNullOrEmpty(filter))
                {
                    dlg.Filter = filter;
                    // Filter and index are set only for a non-empty filter, so the one-argument
                    // SelectFile shows the dialog's default filtering.
                    dlg.FilterIndex = 0;
                }

                // file is replaced only on OK; otherwise it keeps the caller's value.
                if (ShowOpenDialog(dlg) == System.Windows.Forms.DialogResult.OK)
                {
                    file = dlg.FileName;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shows the <see cref="FolderBrowserDialog"/>.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <returns><c>true</c> if user was pressed "OK" button.</returns>
        public static bool SelectDirectory(ref string folder)
        {
            string path = folder;
            // Walks up to the nearest existing ancestor, trying the parent of each missing folder
            // in turn. A null path, or reaching the root without a match, makes GetParent or
            // FullName throw. The catch then falls back to no preselection.
            while (!Directory.Exists(path))
            {
                try
                {
                    path = Directory.GetParent(path).FullName;
                }
                catch
                {
                    path = String.Empty;
                    break;
                }
            }

            using (var dlg = new System.Windows.Forms.FolderBrowserDialog())
            {
                dlg.Description = "Select VersionControl directory";
                if (!String.IsNullOrEmpty(path))
                {
                    dlg.SelectedPath = path;
                }

                if (ShowOpenDialog(dlg) == System.Windows.Forms.DialogResult.OK)
                {
                    // folder is replaced only on OK.
                    folder = dlg.SelectedPath;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Shows the dialog of specified window.
        /// </summary>
        /// <param name="window">The window.</param>
        /// <param name="showWaitCursor">If <c>true</c> the dialog will be show with wait cursor.</param>
        /// <returns><c>true</c> if dialog result is <c>true</c>; otherwise, <c>false</c>.</returns>
        public static bool? ShowDialog(Window window, bool showWaitCursor = false)
        {
            return ShowDialog(() => window, showWaitCursor);
        }

        /// <summary>
        /// Shows the dialog of specified window returned by <paramref name="getWindow"/> function.
        /// </summary>
        /// <param name="getWindow">The function that should returns the window.</param>
        /// <param name="showWaitCursor">If <c>true</c> the dialog will be show with wait cursor.</param>
        /// <returns><c>true</c> if dialog result is <c>true</c>; otherwise, <c>false</c>.</returns>
        public static bool? ShowDialog(Func<Window> getWindow, bool showWaitCursor = false)
        {
            bool? result = null;
            ShowDialogOnParentWindowMonitor(
                (parent, screen) =>
                {
                    // This runs inside ShowDialogOnParentWindowMonitor, which has already set
                    // OverrideCursor to null, so oldCursor here is null. Restoring it clears the
                    // wait cursor, and the helper restores the outer cursor afterwards.
                    Cursor oldCursor = null;
                    if (showWaitCursor)
                    {
                        oldCursor = Mouse.OverrideCursor;
                        // The wait cursor is set before getWindow runs, so it also covers the
                        // window's construction.
                        Mouse.OverrideCursor = Cursors.Wait;
                    }

                    Window window = null;
                    bool addedToParentWindow = false;
                    try
                    {
                        window = getWindow();
                        if (showWaitCursor)
                        {
                            RoutedEventHandler onLoaded = null;
                            // Once the window has loaded, the wait cursor is dropped unless
                            // something has replaced it since. The handler unsubscribes itself so
                            // it runs only once.
                            onLoaded = (sender, e) =>
                            {
                                window.Loaded -= onLoaded;

                                // Force restore cursor.
                                if (Mouse.OverrideCursor == Cursors.Wait)
                                    Mouse.OverrideCursor = oldCursor;
                            };
                            window.Loaded += onLoaded;
                        }

                        // An owner is set only when a main window exists and the window has none.
                        // addedToParentWindow records this so the finally clears only an owner set
                        // here.
                        addedToParentWindow = parent != null && window.Owner == null;
                        if (addedToParentWindow)
                        {
                            window.Owner = parent;
                        }

                        window.WindowStartupLocation = WindowStartupLocation.Manual;

                        // The desktop device context supplies the system DPI and is released right
                        // after the two reads.
                        IntPtr desktop = Devart.Common.UnsafeNativeMethods.GetDesktopWindow();
                        IntPtr hDC = Devart.Common.UnsafeNativeMethods.GetDC(desktop);
                        int logPixelX = Devart.Common.UnsafeNativeMethods.GetDeviceCaps(hDC, (int)DeviceCaps.LOGPIXELSX);
                        int logPixelY = Devart.Common.UnsafeNativeMethods.GetDeviceCaps(hDC, (int)DeviceCaps.LOGPIXELSY);
                        Devart.Common.UnsafeNativeMethods.ReleaseDC(desktop, hDC);
                        // Screen.WorkingArea is in device pixels while WPF positions use units of
                        // 1/96 inch, hence 96/dpi. At 144 dpi the factor is 0.667, so a working
                        // area 1920 pixels wide becomes 1280 units.
                        double dpiMultiplierX = 96d / logPixelX, dpiMultiplierY = 96d / logPixelY;

                        var area = new Rect(
                            screen.WorkingArea.Left * dpiMultiplierX,
                            screen.WorkingArea.Top * dpiMultiplierY,
                            screen.WorkingArea.Width * dpiMultiplierX,
                            screen.WorkingArea.Height * dpiMultiplierY);

                        EventHandler onSourceInitialized = null;
                        // Centring runs on SourceInitialized, before the window is shown. With
                        // area Left 0 and Width 1280 and a window 400 wide, Left becomes 440.
                        onSourceInitialized = (sender, e) =>
                        {
                            window.Left = area.Left + (area.Width - window.Width) / 2;
                            window.Top = area.Top + (area.Height - window.Height) / 2;
                            window.SourceInitialized -= onSourceInitialized;
                        };
                        window.SourceInitialized += onSourceInitialized;

                        result = window.ShowDialog();
                    }
                    catch (Exception e)
                    {
                        // Errors from creating or showing the window go to the operation-failed
                        // service, and result then stays null.
                        GlobalServiceProvider.GetService<IOperationFailedProvider>().HandleException(e);
                    }
                    finally
                    {
                        if (addedToParentWindow)
                        {
                            window.Owner = null;
                        }

                        if (showWaitCursor)
                        {
                            Mouse.OverrideCursor = oldCursor;
                        }
                    }
                });

            return result;
        }

        /// <summary>
        /// Performs action with wait cursor.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">If action == null.</exception>
        public static void PerformWithWaitCursor(Action action)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            // The returned false is discarded; it only lets an Action use the generic overload.
            PerformWithWaitCursor<bool>(() => { action(); return false; });
        }

        /// <summary>
        /// Performs function with wait cursor.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">If action == null.</exception>
        public static TResult PerformWithWaitCursor<TResult>(Func<TResult> action)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            // The previous cursor is restored in the finally even if action throws, so nested
            // calls unwind in order.
            Cursor oldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                return action();
            }
            finally
            {
                Mouse.OverrideCursor = oldCursor;
            }
        }

        private static System.Windows.Forms.DialogResult ShowOpenDialog(System.Windows.Forms.CommonDialog dialog)
        {
            var dialogResult = System.Windows.Forms.DialogResult.None;
            // Exceptions from the common dialog are not caught here and reach the caller, unlike
            // in ShowDialog for windows.
            ShowDialogOnParentWindowMonitor((window, screen) => dialogResult = dialog.ShowDialog());

            return dialogResult;
        }

        private static void ShowDialogOnParentWindowMonitor(Action<Window, System.Windows.Forms.Screen> action)
        {
            // The main window may be null; the action then receives a null parent and AllowDrop is
            // left alone.
            var parent = System.Windows.Application.Current.MainWindow;
            var oldCursor = Mouse.OverrideCursor;
            // Clears any override, such as a wait cursor, so the dialog shows the normal cursor.
            Mouse.OverrideCursor = null;
            bool parentDrop = false;
            if (parent != null)
            {
                // Drop is turned off on the parent while the dialog is open, and turned back on
                // only if it was on before.
                parentDrop = parent.AllowDrop;
                parent.AllowDrop = false;
            }

            // The screen is the one under the mouse pointer, which need not be the parent's
            // screen.
            var screen = System.Windows.Forms.Screen.FromPoint(System.Windows.Forms.Cursor.Position);
            _dialogsCount++;
            try
            {
                // While a dialog is open each Storage auto-update is cancelled. Subscribing inside
                // the try lets the finally unsubscribe, and nested dialogs subscribe and
                // unsubscribe once each.
                Storage.Instance.AutoUpdating += OnStorageAutoUpdating;
                action(parent, screen);
            }
            finally
            {
                _dialogsCount--;
                if (parentDrop)
                {
                    parent.AllowDrop = true;
                }
                Mouse.OverrideCursor = oldCursor;
                Storage.Instance.AutoUpdating -= OnStorageAutoUpdating;
            }
        }

        private static void OnStorageAutoUpdating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
        }

        #endregion
    }
}
