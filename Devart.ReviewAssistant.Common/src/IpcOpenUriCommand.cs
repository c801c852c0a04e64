using System;
using System.IO;

namespace Devart.ReviewAssistant.Common
{
    /// <summary>
    /// Opens the review or comment a review link names in the running program.
    /// </summary>
    public class IpcOpenUriCommand : IpcCommand
    {
        public IpcOpenUriCommand()
        {
        }

        public IpcOpenUriCommand(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; private set; }

        public override IpcCommandType CommandType
        {
            get { return IpcCommandType.OpenUri; }
        }

        public override void Load(BinaryReader reader)
        {
            // A string the Uri constructor rejects throws here, in the middle of reading the
            // message.
            Uri = new Uri(reader.ReadString());
        }

        public override void Save(BinaryWriter writer)
        {
            // OriginalString sends the text as it was given rather than its canonical form. A null
            // Uri throws here.
            writer.Write(Uri.OriginalString);
        }

        public override bool Equals(IpcCommand other)
        {
            IpcOpenUriCommand command = other as IpcOpenUriCommand;
            return command != null && command.Uri == Uri;
        }
    }
}
