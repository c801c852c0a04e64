using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;

namespace Devart.Common.Ipc {
	/// <summary>
	/// Provides access to methods that allows to interact with NamedPipeClientStream-objects
	/// </summary>
	/// <typeparam name="TCommand">Type of commands that can be sent</typeparam>
	/// <typeparam name="TResult">Type of result that can be returned as the result of a command</typeparam>
	public class PipeClient<TCommand, TResult> where TCommand : struct where TResult : struct {
		/// <summary>
		/// Implements timeout feature for connection with NamedPipeClientStream.
		/// </summary>
		public class TimeoutReader {
			private TimeoutReader() { }

			/// <returns>false if timeouted</returns>
			public static bool Read(NamedPipeClientStream pipeClient, byte[] buffer, int offset, int count, int timeout) {
				// A negative timeout means a blocking read that succeeds only if exactly count
				// bytes arrive in one call.
				if (timeout < 0)
					return pipeClient.Read(buffer, offset, count) == count;
				TimeoutReader inst = new TimeoutReader();
				inst.pipeClient = pipeClient;
				inst.buffer = buffer;
				inst.offset = offset;
				inst.count = count;
				inst.timeout = timeout;

				// The read runs on its own thread and the caller joins it, so the caller blocks
				// for at most roughly timeout milliseconds.
				inst.readThread = new Thread(inst.ThreadCanceler);
				inst.readThread.Start();
				inst.readThread.Join();

				return inst.readResult;
			}

			private NamedPipeClientStream pipeClient;
			private byte[] buffer;
			private int offset;
			private int count;
			private int timeout;
			private Thread readThread;
			private bool readResult;
			private EventWaitHandle waitHandle;
			/// <summary>
			/// Per instance, so concurrent reads do not block each other.
			/// </summary>
			private object locker = new object();//non static

			private void ReadCallback(IAsyncResult asyncResult) {
				// The callback may fire after the wait has timed out and the handle was closed;
				// the null check under the lock avoids setting a closed handle.
				lock (locker) {
					if (waitHandle != null)
						waitHandle.Set();
				}
			}

			private void ThreadCanceler() {
				waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
				try {
					IAsyncResult asyncResult = pipeClient.BeginRead(buffer, offset, count, ReadCallback, null);
					// True only if the read completed within the timeout and returned count bytes.
					// Any exception leaves readResult false.
					readResult = waitHandle.WaitOne(timeout, false) && pipeClient.EndRead(asyncResult) == count;
				}
				catch { }
				lock (locker) {
					waitHandle.Close();
					waitHandle = null;
				}
			}
		}

		/// <summary>
		/// Provides access to method that allows create NamedPipeClient.
		/// </summary>
		/// <param name="ipcAdapter">Implementation of IIPCAdapter-interface</param>
		public PipeClient(IIpcAdapter<TCommand, TResult> ipcAdapter) {
			this.ipcAdapter = ipcAdapter;
		}

		public bool IsAlive(PipeIdentifier pipeIdentifier) {
			if (pipeIdentifier == null)
				return false;
			// A ping with a fixed 1000 ms timeout; alive only if the reply equals the processed
			// result.
			return Send(pipeIdentifier, ipcAdapter.GetPingCommand(), 1000, false).Equals(ipcAdapter.GetProcessedResult());
		}

		/// <summary>
		/// Returns List of active NamedPipeClients.
		/// </summary>
		/// <param name="listenerTypes">Types of clients to search. Set to null to receive all types.</param>
		public List<PipeIdentifier> GetPipeIdentifiers(params ListenerType[] listenerTypes) {
			List<PipeIdentifier> list = new List<PipeIdentifier>();

			// Lists the pipe namespace by prefix; names that do not parse as a PipeIdentifier are
			// skipped.
			foreach (FileData file in FastDirectoryEnumerator.GetFiles(@"\\.\pipe\", string.Concat(ipcAdapter.GetPipePrefix(), "*"), SearchOption.TopDirectoryOnly)) {
				PipeIdentifier identifier = PipeIdentifier.Parse(ipcAdapter.GetPipePrefix(), file.Name);
				if (identifier != null) {
					if (listenerTypes == null || Array.IndexOf(listenerTypes, identifier.ListenerType) >= 0)
						list.Add(identifier);
				}
			}
			return list;
		}

		/// <summary>
		/// Checks for the pipe server wait state.
		/// </summary>
		/// <param name="pipeName">Name of the pipe on the server connected to the pipe.</param>
		/// <param name="timeout">Timeout for operation</param>
		/// <returns>Returns true if the pipe does not exist.</returns>
		public bool NamedPipeDoesNotExist(string pipeName, int timeout) {
			// Two attempts in total with 100 ms between them; a pipe that stays busy after both
			// counts as existing.
			int num = 2;
			string pipePath = Path.GetFullPath(@"\\.\pipe\" + pipeName);
			do {
				bool flag;
				try {
					flag = UnsafeNativeMethods.WaitNamedPipe(pipePath, timeout);
					if (!flag) {
						int lastWin32Error = Marshal.GetLastWin32Error();
						// An error code of 0 or 2 after a failed wait is treated as the pipe being
						// absent, as is any exception.
						if (lastWin32Error == 0)
							return true;
						if (lastWin32Error == 2)
							return true;
					}
				}
				catch (Exception exception) {
					Tracer.WriteError(exception);
					return true;
				}
				if (--num == 0)
					return false;
				Thread.Sleep(100);
			} while (true);
		}

		/// <returns>The timeout result if the pipe cannot be reached or no answer arrives in time; the failed result on error</returns>
		public TResult Send(PipeIdentifier pipeIdentifier, TCommand command, int timeOut, bool allowSetForeground) {
			if (pipeIdentifier == null)
				throw new ArgumentNullException("pipeIdentifier");
			try {
				using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", pipeIdentifier.PipeName, PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation)) {
					Tracer.WriteInfo("Try connect");
					// A non-positive timeout skips the existence check and goes straight to
					// Connect.
					if (timeOut > 0 && NamedPipeDoesNotExist(pipeIdentifier.PipeName, timeOut))
						return ipcAdapter.GetTimeoutResult();
					try {
						pipeClient.Connect(timeOut);
					}
					catch {
						return ipcAdapter.GetTimeoutResult();
					}
					Tracer.WriteInfo("Connected");

					if (allowSetForeground)
						UnsafeNativeMethods.AllowSetForegroundWindow((uint)pipeIdentifier.ProcessId);
					//write on server
					ipcAdapter.SerializeCommand(pipeClient, ref command);
					Tracer.WriteInfo("SendCommand - " + ipcAdapter.GetCommandName(ref command));

					//read from server
					byte[] data = new byte[4];
					// The reply is a single 4-byte Int32 result code.
					bool read = TimeoutReader.Read(pipeClient, data, 0, 4, timeOut);

					// Decoded even on timeout, but it is returned only when the read succeeded.
					TResult result = ipcAdapter.IntToResult(BitConverter.ToInt32(data, 0));
					Tracer.WriteInfo("Command result is: " + result);

					if (read)
						return result;
					return ipcAdapter.GetTimeoutResult();
				}
			}
			catch { }
			// Reached only when an exception escapes above; timeouts return earlier with the
			// timeout result.
			return ipcAdapter.GetFailedResult();
		}

		private readonly IIpcAdapter<TCommand, TResult> ipcAdapter;
	}
}
