using System.IO;

namespace Devart.ReviewAssistant.Common
{
    /// <summary>
    /// Asks whether the listener answers; it carries no data.
    /// </summary>
    public class IpcPingCommand : IpcCommand
    {
        public override IpcCommandType CommandType
        {
            get { return IpcCommandType.Ping; }
        }

        public override void Load(BinaryReader reader)
        {
        }

        public override void Save(BinaryWriter writer)
        {
        }

        public override bool Equals(IpcCommand other)
        {
            return other is IpcPingCommand;
        }
    }
}
