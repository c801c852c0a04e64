using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace Devart.Common.Ipc {
	/// <summary>
	/// Provides access to NamedPipeServerStream-objects handling
	/// </summary>
	/// <typeparam name="TCommand">Type of commands that can be read</typeparam>
	/// <typeparam name="TResult">Type of results that can be written</typeparam>
	public class PipeServer<TCommand, TResult> where TCommand : struct where TResult : struct {

		/// <summary>
		/// Constructor initializes the interop IIPCAdapter-interface realization
		/// </summary>
		/// <param name="ipcAdapter">Realisation of the interoperating interface between IPC-service and current application</param>
		public PipeServer(IIpcAdapter<TCommand, TResult> ipcAdapter) {
			this.ipcAdapter = ipcAdapter;
		}

		/// <summary>
		/// Adds or removes events that can be raised when new command is received.
		/// </summary>
		public event IpcCommandEventHandler<TCommand, TResult> IpcCommandReceived;

		/// <summary>
		/// Flag that indicates whether the server is started
		/// </summary>
		public bool IsActive {
			get {
				return !stop;
			}
		}

		/// <summary>
		/// Name of the current NamedPipeServerStream
		/// </summary>
		public PipeIdentifier PipeIdentifier {
			get {
				return pipeIdentifier;
			}
		}

		/// <summary>
		/// Process that receives allows client to operate teword the server and receive result of the operation
		/// </summary>
		public void PipeWorker() {
			// The count includes threads waiting for a connection, so StartPipeWorkerThread starts
			// a new one only when none is waiting.
			Interlocked.Increment(ref ipcServerThreadCount);
			try {
				PipeSecurity ps = new PipeSecurity();
				AllowAccessTo(ps, WellKnownSidType.BuiltinUsersSid, PipeAccessRights.ReadData | PipeAccessRights.WriteData | PipeAccessRights.ReadAttributes | PipeAccessRights.WriteAttributes |
					PipeAccessRights.ReadExtendedAttributes | PipeAccessRights.WriteExtendedAttributes | PipeAccessRights.ReadPermissions);
				AllowAccessTo(ps, WellKnownSidType.CreatorOwnerSid, PipeAccessRights.FullControl);
				using (WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent()) {
					ps.AddAccessRule(new PipeAccessRule(currentIdentity.User, PipeAccessRights.FullControl, AccessControlType.Allow));
				}
				AllowAccessTo(ps, WellKnownSidType.LocalSystemSid, PipeAccessRights.FullControl);
				bool waitLogged = false;
				while (!stop) {
					try {
						// Unlimited instances (-1) share this name; each accepted connection is
						// served by one stream and then disposed.
						using (NamedPipeServerStream pipeServer = new NamedPipeServerStream(pipeIdentifier.PipeName, PipeDirection.InOut, -1,
							PipeTransmissionMode.Byte, PipeOptions.None, 0, 0, ps, HandleInheritability.None, PipeAccessRights.ChangePermissions)) {
							//NamedPipeServerStream is not thread safe - for this reason IpcServer-thread counter is using.
							if (!waitLogged) {
								Tracer.WriteInfo("Wait for connection: " + pipeIdentifier);
								waitLogged = true;
							}
							pipeServer.WaitForConnection();

							// Stop wakes waiting threads by connecting to them; this check makes
							// those dummy connections end the loop.
							if (stop)
								break;
							//continuation of similar thread
							Interlocked.Decrement(ref ipcServerThreadCount);
							try {
								waitLogged = false;
								StartPipeWorkerThread();
								TCommand command = default(TCommand);
								ipcAdapter.DeserializeCommand(pipeServer, ref command);
								bool isPing = ipcAdapter.IsPingCommand(ref command);
								if (!isPing)
									Tracer.WriteInfo("ReceiveCommand - " + ipcAdapter.GetCommandName(ref command));
								else
									waitLogged = true;
								TResult result;
								// Pings are answered here without calling handlers or the
								// adapter's invoke.
								if (ipcAdapter.IsPingCommand(ref command)) {
									result = ipcAdapter.GetProcessedResult();
								}
								else {
									// Non-TResult results, including null, become the failed
									// result.
									object invokeResult = ipcAdapter.SafeInvoke(new Func<TCommand, TResult>(RaiseEvent), command);
									if (invokeResult is TResult)
										result = (TResult)invokeResult;
									else
										result = ipcAdapter.GetFailedResult();
								}
								pipeServer.Write(BitConverter.GetBytes(ipcAdapter.ResultToInt(result)), 0, 4);
								if (!isPing)
									Tracer.WriteInfo("Command result is: " + result);
							}
							finally {
								// Counted as waiting again before the loop creates the next
								// stream.
								Interlocked.Increment(ref ipcServerThreadCount);
							}
						}
					}
					catch { }
				}
			}
			finally {
				Interlocked.Decrement(ref ipcServerThreadCount);
			}
		}

		/// <summary>
		/// Starts a pipe server
		/// </summary>
		/// <returns>The PipeIdentifier structure.</returns>
		public PipeIdentifier Start(ListenerType listenerType) {
			// The identifier is created once and kept, so a restart after Stop reuses the same
			// pipe name.
			if (pipeIdentifier == null)
				pipeIdentifier = PipeIdentifier.Create(ipcAdapter.GetPipePrefix(), listenerType);
			if (!IsActive) {
				Tracer.WriteInfo("Starting Pipe Server: " + pipeIdentifier);
				stop = false;
				StartPipeWorkerThread();
			}
			return pipeIdentifier;
		}

		/// <summary>
		/// Stops a pipe server. Used when application no longer wait for commands execution.
		/// </summary>
		public void Stop() {
			if (IsActive) {
				Tracer.WriteInfo("Stopping Pipe Server: " + pipeIdentifier);
				stop = true;
				lock (workerThreadListLocker) {
					workerThreadList.Clear();
					// One dummy connection per counted waiting thread, each allowed 200 ms, so
					// their WaitForConnection calls return and they see the stop flag.
					int count = this.ipcServerThreadCount;
					while (count-- > 0) {
						using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", pipeIdentifier.PipeName, PipeDirection.InOut, PipeOptions.None)) {
							try {
								pipeClient.Connect(200);
							}
							catch { }
						}
					}
				}
			}
		}

		/// <summary>
		/// A rule that cannot be built is skipped, so the pipe is created with whatever rules were
		/// added.
		/// </summary>
		private void AllowAccessTo(PipeSecurity ps, WellKnownSidType sidType, PipeAccessRights pipeAccessRights) {
			try {
				ps.AddAccessRule(new PipeAccessRule(new SecurityIdentifier(sidType, null), pipeAccessRights, AccessControlType.Allow));
			}
			catch { }
		}

		private void StartPipeWorkerThread() {
			lock (workerThreadListLocker) {
				// Starts a thread only when none is waiting; the lock keeps two callers from both
				// seeing zero.
				if (ipcServerThreadCount == 0) {
					Thread thread = new Thread(PipeWorker);
					thread.Name = "PipeServerWorker";
					thread.IsBackground = true;
					workerThreadList.Add(thread);
					thread.Start();
				}
			}
		}

		private TResult RaiseEvent(TCommand command) {
			if (IpcCommandReceived != null) {
				IpcCommandEventArgs<TCommand, TResult> e = new IpcCommandEventArgs<TCommand, TResult>(command);
				IpcCommandReceived(null, e);
				return e.Result;
			}
			// With no subscriber every non-ping command gets the failed result.
			return ipcAdapter.GetFailedResult();
		}

		private volatile bool stop = true;
		private readonly IIpcAdapter<TCommand, TResult> ipcAdapter;
		private List<Thread> workerThreadList = new List<Thread>();
		private object workerThreadListLocker = new object();
		private PipeIdentifier pipeIdentifier;

		private volatile int ipcServerThreadCount;
	}
}
