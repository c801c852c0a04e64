using System;
using System.ComponentModel;
using System.Diagnostics;
using Devart.Common.Ipc;

namespace Devart.Common
{
	/// <summary>
	/// Watches this process's main window through its window procedure: a close can be vetoed,
	/// its destruction is announced (the IPC listener stops then), and the window can be brought
	/// to the front.
	/// </summary>
	public static class AppCloseListener
	{
		private const int GWL_WNDPROC = -4;
		private const int WM_DESTROY = 0x0002;
		private const int WM_CLOSE = 0x0010;
		private const int SW_RESTORE = 9;

		private static readonly Listener instance = new Listener();
		/// <summary>
		/// Held in a field so the delegate the window calls is not collected.
		/// </summary>
		private static UnsafeNativeMethods.WndProc windowProc;
		private static IntPtr previousWindowProc;
		private static IntPtr mainWindowHandle;
		private static bool isMainWindowDestroyed;

		/// <summary>
		/// Raised on WM_CLOSE; a handler that sets Cancel keeps the window open.
		/// </summary>
		public static event CancelEventHandler MainWindowClose;

		public static event EventHandler MainWindowDestroy {
			add { instance.MainWindowDestroy += value; }
			remove { instance.MainWindowDestroy -= value; }
		}

		public static bool IsMainWindowDestroyed {
			get { return isMainWindowDestroyed; }
		}

		/// <summary>
		/// The listener the IPC adapter hands to the IPC service.
		/// </summary>
		public static AppCloseListenerBase Instance {
			get { return instance; }
		}

		/// <summary>
		/// Both the add-in and the IPC service call this; the window is hooked once only, since a
		/// second hook would call itself as the previous procedure.
		/// </summary>
		public static void InitializeListener() {
			if (windowProc != null)
				return;
			mainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
			windowProc = WindowProc;
			previousWindowProc = UnsafeNativeHelper.SetWindowLong(mainWindowHandle, GWL_WNDPROC, windowProc);
		}

		public static void ActivateMainWindow() {
			if (UnsafeNativeMethods.IsIconic(mainWindowHandle))
				UnsafeNativeMethods.ShowWindow(mainWindowHandle, SW_RESTORE);
			UnsafeNativeMethods.SetForegroundWindow(mainWindowHandle);
		}

		private static IntPtr WindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam) {
			if (msg == WM_CLOSE && MainWindowClose != null) {
				CancelEventArgs e = new CancelEventArgs();
				MainWindowClose(null, e);
				if (e.Cancel)
					return IntPtr.Zero;
			}
			IntPtr result = new IntPtr(UnsafeNativeHelper.CallWindowProc(previousWindowProc, hWnd, msg, wParam, lParam));
			if (msg == WM_DESTROY) {
				isMainWindowDestroyed = true;
				instance.RaiseMainWindowDestroy();
			}
			return result;
		}

		private sealed class Listener : AppCloseListenerBase {
			public override void InitializeListener() {
				AppCloseListener.InitializeListener();
			}

			/// <summary>
			/// Another process counts as alive while it has a main window.
			/// </summary>
			public override bool IsMainWindowAlive(Process process) {
				return process.MainWindowHandle != IntPtr.Zero;
			}

			public void RaiseMainWindowDestroy() {
				OnMainWindowDestroy();
			}
		}
	}
}
