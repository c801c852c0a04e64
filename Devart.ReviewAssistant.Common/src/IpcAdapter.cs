using System;
using System.IO;
using System.Text;
using System.Windows.Threading;
using Devart.Common;
using Devart.Common.Ipc;

namespace Devart.ReviewAssistant.Common
{
    /// <summary>
    /// Joins the pipe client and server to the review commands. A message is the number of commands,
    /// then for each its IpcCommandType and its own data; the reply is an IpcResult as an Int32.
    /// </summary>
    public sealed class IpcAdapter : IIpcAdapter<IpcCommandContainer, IpcResult>
    {
        /// <summary>
        /// PipeIdentifier splits pipe names on '.', so the prefix has none.
        /// </summary>
        private const string PipePrefix = "DevartReviewAssistant";

        public object SafeInvoke(Delegate method, params object[] args)
        {
            return SafeInvoker.Invoke(method, args);
        }

        public void BeginInvoke(Delegate method, params object[] args)
        {
            SafeInvoker.BeginInvoke(method, DispatcherPriority.Normal, args);
        }

        /// <summary>
        /// Writes the count, then for each command its type as an Int32 followed by its own data.
        /// DeserializeCommand reads in exactly this order, so both sides must change together. For
        /// example, two commands give: 2, type, data, type, data.
        /// </summary>
        public void SerializeCommand(Stream stream, ref IpcCommandContainer command)
        {
            // Left open: the stream is the pipe, which the reply is read from afterwards.
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                writer.Write(command.Commands.Length);
                foreach (IpcCommand item in command.Commands)
                {
                    writer.Write((int)item.CommandType);
                    item.Save(writer);
                }
            }
        }

        public void DeserializeCommand(Stream stream, ref IpcCommandContainer command)
        {
            // The reader is also left open, because the pipe stream stays in use after the message
            // is read.
            using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                // A negative count throws when the array is allocated. A zero count gives an empty
                // container.
                IpcCommand[] commands = new IpcCommand[reader.ReadInt32()];
                for (int i = 0; i < commands.Length; i++)
                {
                    // The type is read before the data so that CreateCommand can pick the class
                    // whose Load knows the rest of the layout.
                    commands[i] = CreateCommand((IpcCommandType)reader.ReadInt32());
                    commands[i].Load(reader);
                }
                command = new IpcCommandContainer(commands);
            }
        }

        public string GetPipePrefix()
        {
            return PipePrefix;
        }

        /// <summary>
        /// ResultToInt and IntToResult are plain casts, so the numeric values of IpcResult are the
        /// values on the wire, and both ends must number the enum alike.
        /// </summary>
        public int ResultToInt(IpcResult result)
        {
            return (int)result;
        }

        public IpcResult IntToResult(int value)
        {
            return (IpcResult)value;
        }

        public IpcResult GetProcessedResult()
        {
            return IpcResult.Success;
        }

        public IpcResult GetFailedResult()
        {
            return IpcResult.Error;
        }

        public IpcResult GetTimeoutResult()
        {
            return IpcResult.Timeout;
        }

        public bool AreResultsEqual(IpcResult result1, IpcResult result2)
        {
            return result1 == result2;
        }

        public bool IsPingCommand(ref IpcCommandContainer command)
        {
            // Only a container holding exactly one ping command counts as a ping; a ping batched
            // with other commands is handled as an ordinary message.
            return command.Commands.Length == 1 && command.Commands[0] is IpcPingCommand;
        }

        public IpcCommandContainer GetPingCommand()
        {
            return new IpcCommandContainer(new IpcCommand[] { new IpcPingCommand() });
        }

        public string GetCommandName(ref IpcCommandContainer command)
        {
            // For example, a ping and an open-link command give "Ping, OpenUri".
            return string.Join(", ", Array.ConvertAll(command.Commands, item => item.CommandType.ToString()));
        }

        public AppCloseListenerBase GetAppCloseListener()
        {
            return AppCloseListener.Instance;
        }

        /// <summary>
        /// An unknown type throws: its data cannot be skipped, and the pipe server drops the message.
        /// </summary>
        private static IpcCommand CreateCommand(IpcCommandType commandType)
        {
            switch (commandType)
            {
                case IpcCommandType.Ping:
                    return new IpcPingCommand();
                case IpcCommandType.OpenUri:
                    return new IpcOpenUriCommand();
                case IpcCommandType.ReviewReadState:
                    return new IpcReviewReadStateCommand();
                case IpcCommandType.CommentReadState:
                    return new IpcCommentReadStateCommand();
                case IpcCommandType.FileItemReadState:
                    return new IpcFileItemReadStateCommand();
                case IpcCommandType.HideClipboardLink:
                    return new IpcHideClipboardLinkCommand();
                case IpcCommandType.Activate:
                    return new IpcActivateCommand();
                // Every IpcCommandType value needs a case here, or any message carrying it fails
                // to read.
                default:
                    throw new NotSupportedException(commandType.ToString());
            }
        }
    }
}
