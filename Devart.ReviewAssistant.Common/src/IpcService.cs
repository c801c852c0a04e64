using System;
using System.Collections.Generic;
using Devart.Common.Ipc;

namespace Devart.ReviewAssistant.Common
{
    /// <summary>
    /// The one IPC endpoint of this process: the add-in listens through it, the link launcher and
    /// the read-state synchronization send through it.
    /// </summary>
    public sealed class IpcService : IPCServiceBase<IpcCommandContainer, IpcResult>
    {
        /// <summary>
        /// Milliseconds a broadcast waits for each instance, as long as the pipe client's ping.
        /// </summary>
        private const int BroadcastTimeout = 1000;

        private static readonly IpcService instance = new IpcService();

        private IpcService()
            : base(new IpcAdapter())
        {
        }

        public static IpcService Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Picks the running instance of the given listener type; with several the user chooses
        /// (OperationCanceledException on cancel). With none, TimeoutException: nothing answers.
        /// </summary>
        public PipeIdentifier GetCommandHandler(ListenerType listenerType)
        {
            List<PipeIdentifier> listeners = GetActiveListeners();
            listeners.RemoveAll(item => item.ListenerType != listenerType || item.Equals(Listener));
            if (listeners.Count == 0)
                throw new TimeoutException();
            if (listeners.Count == 1)
                return listeners[0];
            return SelectProgramDialog.SelectCommandHandler(listeners);
        }

        /// <summary>
        /// As the base Send, but a timeout whose pipe no longer exists gives PipeNotFound: the
        /// program has exited rather than hung.
        /// </summary>
        public new IpcResult Send(PipeIdentifier pipeIdentifier, IpcCommandContainer command, int timeOut, bool allowSetForeground)
        {
            IpcResult result = base.Send(pipeIdentifier, command, timeOut, allowSetForeground);
            if (result == IpcResult.Timeout && PipeClient.NamedPipeDoesNotExist(pipeIdentifier.PipeName, 1))
                return IpcResult.PipeNotFound;
            return result;
        }

        /// <summary>
        /// Sends the command to every other running instance; their results are not read.
        /// </summary>
        public void SendBroadcast(IpcCommand command)
        {
            IpcCommandContainer container = new IpcCommandContainer(new IpcCommand[] { command });
            foreach (PipeIdentifier listener in GetActiveListeners())
            {
                if (!listener.Equals(Listener))
                    Send(listener, container, BroadcastTimeout);
            }
        }
    }
}
