using System;
using System.IO;

namespace Devart.ReviewAssistant.Common
{
    /// <summary>
    /// Hands a comment's read state (local and remote stamps) to the other instances; IsSet is false
    /// when the state was removed.
    /// </summary>
    public class IpcCommentReadStateCommand : IpcCommand
    {
        public IpcCommentReadStateCommand()
        {
        }

        public IpcCommentReadStateCommand(Guid commentId, bool isSet, DateTime date1, DateTime date2, ReadState readState)
        {
            CommentId = commentId;
            IsSet = isSet;
            Date1 = date1;
            Date2 = date2;
            ReadState = readState;
        }

        public Guid CommentId { get; private set; }
        public bool IsSet { get; private set; }
        public DateTime Date1 { get; private set; }
        public DateTime Date2 { get; private set; }
        public ReadState ReadState { get; private set; }

        public override IpcCommandType CommandType
        {
            get { return IpcCommandType.CommentReadState; }
        }

        /// <summary>
        /// Must match Save field for field: a 16-byte Guid, a one-byte bool, two Int64 dates and an
        /// Int32 state, 37 bytes in all.
        /// </summary>
        public override void Load(BinaryReader reader)
        {
            CommentId = new Guid(reader.ReadBytes(16));
            IsSet = reader.ReadBoolean();
            // FromBinary restores the DateTimeKind saved by ToBinary along with the ticks.
            Date1 = DateTime.FromBinary(reader.ReadInt64());
            Date2 = DateTime.FromBinary(reader.ReadInt64());
            ReadState = (ReadState)reader.ReadInt32();
        }

        public override void Save(BinaryWriter writer)
        {
            writer.Write(CommentId.ToByteArray());
            writer.Write(IsSet);
            writer.Write(Date1.ToBinary());
            writer.Write(Date2.ToBinary());
            writer.Write((int)ReadState);
        }

        /// <summary>
        /// Every field must match, so two commands for the same comment with different stamps or a
        /// different IsSet are not equal. DateTime equality compares ticks only, not Kind.
        /// </summary>
        public override bool Equals(IpcCommand other)
        {
            IpcCommentReadStateCommand command = other as IpcCommentReadStateCommand;
            return command != null && command.CommentId == CommentId && command.IsSet == IsSet
                && command.Date1 == Date1 && command.Date2 == Date2 && command.ReadState == ReadState;
        }
    }
}
