using System.IO;

namespace Devart.ReviewAssistant.Common
{
    /// <summary>
    /// Clears the review link taken from the clipboard in the other instances.
    /// </summary>
    public class IpcHideClipboardLinkCommand : IpcCommand
    {
        public override IpcCommandType CommandType
        {
            get { return IpcCommandType.HideClipboardLink; }
        }

        public override void Load(BinaryReader reader)
        {
        }

        public override void Save(BinaryWriter writer)
        {
        }

        public override bool Equals(IpcCommand other)
        {
            return other is IpcHideClipboardLinkCommand;
        }
    }
}
