using System.IO;

namespace Devart.ReviewAssistant.Common
{
    /// <summary>
    /// Brings the running program to the front and shows its board and options.
    /// </summary>
    public class IpcActivateCommand : IpcCommand
    {
        public override IpcCommandType CommandType
        {
            get { return IpcCommandType.Activate; }
        }

        public override void Load(BinaryReader reader)
        {
        }

        public override void Save(BinaryWriter writer)
        {
        }

        public override bool Equals(IpcCommand other)
        {
            return other is IpcActivateCommand;
        }
    }
}
