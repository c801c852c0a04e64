/*
 * Wraps a pipe server and a pipe client built on one adapter. InitializeListener starts the server
 * for this process, forwards each incoming command to IpcCommandReceived, and stops the server
 * once the adapter's app-close listener reports that the main window was destroyed. Send calls go
 * out through the client to another process's pipe. PostSelfCallMessage queues a command through
 * the adapter's BeginInvoke, so SelfCallCommandReceived is raised later rather than inside the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Devart.Common.Ipc {
	[CLSCompliant(true)]
	public abstract class IPCServiceBase<TCommand, TResult> where TCommand : struct where TResult : struct {
		public readonly PipeServer<TCommand, TResult> PipeServer;
		public readonly PipeClient<TCommand, TResult> PipeClient;
		internal readonly IIpcAdapter<TCommand, TResult> ipcAdapter;
		public IPCServiceBase(IIpcAdapter<TCommand, TResult> ipcAdapter) {
			this.ipcAdapter = ipcAdapter;
			PipeServer = new PipeServer<TCommand, TResult>(ipcAdapter);
			PipeClient = new PipeClient<TCommand, TResult>(ipcAdapter);
		}

		public event IpcCommandEventHandler<TCommand, TResult> IpcCommandReceived;
		public event IpcCommandEventHandler<TCommand, TResult> SelfCallCommandReceived;
		public PipeIdentifier Listener {
			get {
				// Gives null while the server is stopped, so callers never get the identifier of a
				// pipe that is not listening.
				return PipeServer.IsActive ? PipeServer.PipeIdentifier : null;
			}
		}

		public PipeIdentifier InitializeListener(ListenerType listenerType) {
			PipeServer.Start(listenerType);
			PipeServer.IpcCommandReceived += PipeServer_IpcCommandReceived;
			AppCloseListenerBase appCloseListener = ipcAdapter.GetAppCloseListener();
			appCloseListener.InitializeListener();
			appCloseListener.MainWindowDestroy += MainWindowDestroy;
			return PipeServer.PipeIdentifier;
		}

		public void FinalizeListener() {
			PipeServer.Stop();
		}

		public bool Send(PipeIdentifier pipeIdentifier, TCommand command, TResult expected, int timeOut) {
			// This overload always passes allowSetForeground as true and compares results through
			// the adapter instead of with Equals.
			return ipcAdapter.AreResultsEqual(Send(pipeIdentifier, command, timeOut, true), expected);
		}

		public TResult Send(PipeIdentifier pipeIdentifier, TCommand command, int timeOut) {
			return Send(pipeIdentifier, command, timeOut, false);
		}

		public TResult Send(PipeIdentifier pipeIdentifier, TCommand command, int timeOut, bool allowSetForeground) {
			return PipeClient.Send(pipeIdentifier, command, timeOut, allowSetForeground);
		}

		public void PostSelfCallMessage(TCommand command) {
			ipcAdapter.BeginInvoke(new Action<TCommand>(OnSelfCallMessage), command);
		}

		public List<PipeIdentifier> GetActiveListeners() {
			// Keeps only pipes whose listener type is the enum's zero value or VisualStudio.
			List<PipeIdentifier> result = PipeClient.GetPipeIdentifiers(default(ListenerType), ListenerType.VisualStudio);
			// Returning true removes the entry: nulls, ids with no running process (the exception
			// is swallowed), and processes whose main window is no longer alive.
			result.RemoveAll(delegate(PipeIdentifier item) {
				if (item != null) {
					try {
						Process process = System.Diagnostics.Process.GetProcessById(item.ProcessId);
						if (process != null)
							return !ipcAdapter.GetAppCloseListener().IsMainWindowAlive(process);
					}
					catch { }
				}
				return true;
			});
			return result;
		}

		private void PipeServer_IpcCommandReceived(object sender, IpcCommandEventArgs<TCommand, TResult> e) {
			try {
				// Subscriber exceptions are only traced; the server then reads whatever Result the
				// handlers left in e.
				if (IpcCommandReceived != null) IpcCommandReceived(null, e);
			}
			catch (Exception t) {
				Tracer.WriteError(t);
			}
		}

		private void OnSelfCallMessage(TCommand command) {
			if (SelfCallCommandReceived != null) {
				IpcCommandEventArgs<TCommand, TResult> e = new IpcCommandEventArgs<TCommand, TResult>(command);
				SelfCallCommandReceived(null, e);
			}
		}

		private void MainWindowDestroy(object sender, EventArgs e) {
			// Unsubscribes first so the server is stopped only once.
			ipcAdapter.GetAppCloseListener().MainWindowDestroy -= MainWindowDestroy;
			FinalizeListener();
		}
	}
}
