/*
 * Abstract base for commands exchanged between processes: each subclass names its command type,
 * reads and writes its own binary form, and defines its own equality.
 */
using System;
using System.IO;

namespace Devart.ReviewAssistant.Common
{
    public abstract class IpcCommand : IEquatable<IpcCommand>
    {
        public abstract IpcCommandType CommandType { get; }
        public abstract void Load(BinaryReader reader);
        public abstract void Save(BinaryWriter writer);

        #region Equals

        /// <summary>
        /// Null or any object that is not a command compares unequal; otherwise the subclass's
        /// typed Equals decides.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            IpcCommand command;
            return ((command = obj as IpcCommand) != null) && Equals(command);
        }

        public abstract bool Equals(IpcCommand other);

        #endregion

        #region GetHashCode

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }
}
