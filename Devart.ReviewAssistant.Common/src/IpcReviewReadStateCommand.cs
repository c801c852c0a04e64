using System;
using System.IO;

namespace Devart.ReviewAssistant.Common
{
    /// <summary>
    /// Hands a review's read state to the other instances; IsSet is false when the state was removed.
    /// </summary>
    public class IpcReviewReadStateCommand : IpcCommand
    {
        public IpcReviewReadStateCommand()
        {
        }

        public IpcReviewReadStateCommand(Guid reviewId, bool isSet, DateTime stamp, ReadState readState)
        {
            ReviewId = reviewId;
            IsSet = isSet;
            Stamp = stamp;
            ReadState = readState;
        }

        public Guid ReviewId { get; private set; }
        public bool IsSet { get; private set; }
        public DateTime Stamp { get; private set; }
        public ReadState ReadState { get; private set; }

        public override IpcCommandType CommandType
        {
            get { return IpcCommandType.ReviewReadState; }
        }

        /// <summary>
        /// Must match Save field for field: a 16-byte Guid, a one-byte bool, an Int64 stamp and an
        /// Int32 state, 29 bytes in all.
        /// </summary>
        public override void Load(BinaryReader reader)
        {
            ReviewId = new Guid(reader.ReadBytes(16));
            IsSet = reader.ReadBoolean();
            // FromBinary restores the stamp's DateTimeKind along with its ticks.
            Stamp = DateTime.FromBinary(reader.ReadInt64());
            ReadState = (ReadState)reader.ReadInt32();
        }

        public override void Save(BinaryWriter writer)
        {
            writer.Write(ReviewId.ToByteArray());
            writer.Write(IsSet);
            writer.Write(Stamp.ToBinary());
            writer.Write((int)ReadState);
        }

        /// <summary>
        /// Stamp equality compares ticks only, so stamps with the same ticks but a different Kind
        /// count as equal.
        /// </summary>
        public override bool Equals(IpcCommand other)
        {
            IpcReviewReadStateCommand command = other as IpcReviewReadStateCommand;
            return command != null && command.ReviewId == ReviewId && command.IsSet == IsSet
                && command.Stamp == Stamp && command.ReadState == ReadState;
        }
    }
}
