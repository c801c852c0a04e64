namespace Devart.ReviewAssistant.Common
{
    /// <summary>
    /// The commands sent in one pipe message. A struct, as the IPC service's command type must be.
    /// </summary>
    public struct IpcCommandContainer
    {
        private readonly IpcCommand[] commands;

        public IpcCommandContainer(IpcCommand[] commands)
        {
            this.commands = commands;
        }

        public IpcCommand[] Commands
        {
            get { return commands; }
        }
    }
}
