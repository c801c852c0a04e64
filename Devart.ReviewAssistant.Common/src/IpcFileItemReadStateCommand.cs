using System;
using System.IO;

namespace Devart.ReviewAssistant.Common
{
    /// <summary>
    /// Hands a file item's read state to the other instances. The file is keyed by its review
    /// repository and the hash of its relative path; IsSet is false when the state was removed.
    /// </summary>
    public class IpcFileItemReadStateCommand : IpcCommand
    {
        public IpcFileItemReadStateCommand()
        {
        }

        /// <summary>
        /// The path travels only as a hash, so the receiver cannot tell apart two paths in one
        /// repository that hash alike.
        /// </summary>
        public IpcFileItemReadStateCommand(Guid reviewRepositoryId, int relativePathHash, bool isSet, int editionNo, int revisionHash)
        {
            ReviewRepositoryId = reviewRepositoryId;
            RelativePathHash = relativePathHash;
            IsSet = isSet;
            EditionNo = editionNo;
            RevisionHash = revisionHash;
        }

        public Guid ReviewRepositoryId { get; private set; }
        public int RelativePathHash { get; private set; }
        public bool IsSet { get; private set; }
        public int EditionNo { get; private set; }
        public int RevisionHash { get; private set; }

        public override IpcCommandType CommandType
        {
            get { return IpcCommandType.FileItemReadState; }
        }

        /// <summary>
        /// Must match Save field for field: a 16-byte Guid, an Int32 path hash, a one-byte bool and
        /// two Int32 values, 29 bytes in all.
        /// </summary>
        public override void Load(BinaryReader reader)
        {
            ReviewRepositoryId = new Guid(reader.ReadBytes(16));
            RelativePathHash = reader.ReadInt32();
            IsSet = reader.ReadBoolean();
            EditionNo = reader.ReadInt32();
            RevisionHash = reader.ReadInt32();
        }

        public override void Save(BinaryWriter writer)
        {
            writer.Write(ReviewRepositoryId.ToByteArray());
            writer.Write(RelativePathHash);
            writer.Write(IsSet);
            writer.Write(EditionNo);
            writer.Write(RevisionHash);
        }

        /// <summary>
        /// All five fields must match, IsSet included, so setting and removing the state of the
        /// same file are different commands.
        /// </summary>
        public override bool Equals(IpcCommand other)
        {
            IpcFileItemReadStateCommand command = other as IpcFileItemReadStateCommand;
            return command != null && command.ReviewRepositoryId == ReviewRepositoryId && command.RelativePathHash == RelativePathHash
                && command.IsSet == IsSet && command.EditionNo == EditionNo && command.RevisionHash == RevisionHash;
        }
    }
}
