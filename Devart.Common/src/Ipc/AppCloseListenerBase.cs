using System;
using System.Diagnostics;

namespace Devart.Common.Ipc
{
	/// <summary>
	/// Watches the main window of the program: the IPC listener stops when it is destroyed.
	/// </summary>
	public abstract class AppCloseListenerBase
	{
		public event EventHandler MainWindowDestroy;

		public abstract void InitializeListener();

		public abstract bool IsMainWindowAlive(Process process);

		protected void OnMainWindowDestroy()
		{
			if (MainWindowDestroy != null)
				MainWindowDestroy(this, EventArgs.Empty);
		}
	}
}
