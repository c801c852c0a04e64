/*
 * Round-trips one command of each kind through IpcAdapter over a memory stream. It also checks
 * that Send reports a missing pipe when no program is listening.
 */
using System;
using System.IO;
using Devart.Common.Ipc;
using Devart.ReviewAssistant.Common;
using Xunit;

namespace ReviewAssistant.Tests
{
	public class IpcTests
	{
		[Fact]
		public void EveryCommandCrossesThePipeWithItsData()
		{
			var adapter = new IpcAdapter();
			var sent = new IpcCommandContainer(new IpcCommand[]
			{
				new IpcPingCommand(),
				new IpcActivateCommand(),
				new IpcHideClipboardLinkCommand(),
				new IpcOpenUriCommand(new Uri("devartreview://server/comment?project=P&review=12&comment=34")),
				new IpcReviewReadStateCommand(Guid.NewGuid(), true, new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc), ReadState.IsImplicitlyRead),
				new IpcCommentReadStateCommand(Guid.NewGuid(), true, new DateTime(2021, 5, 6), new DateTime(2022, 7, 8), ReadState.IsUnread),
				new IpcFileItemReadStateCommand(Guid.NewGuid(), 12345, false, 3, -77),
			});
			var stream = new MemoryStream();

			// Both calls take the container by ref; the receiving side starts from default and is
			// filled in.
			adapter.SerializeCommand(stream, ref sent);
			stream.Position = 0;
			var received = default(IpcCommandContainer);
			adapter.DeserializeCommand(stream, ref received);

			// One command per IpcCommandType value but one is expected, so a new command type that
			// is not listed here makes the test fail.
			Assert.Equal(Enum.GetValues(typeof(IpcCommandType)).Length - 1, received.Commands.Length);
			Assert.Equal(sent.Commands, received.Commands);
			// The reader must stop exactly at the end of what was written.
			Assert.Equal(stream.Length, stream.Position);
		}

		[Fact]
		public void SendToAnExitedProgramGivesPipeNotFound()
		{
			// Names the pipe of the IDE listener from the adapter's prefix; with no such listener,
			// Send with a 1000 timeout is expected to give PipeNotFound.
			PipeIdentifier gone = PipeIdentifier.Create(new IpcAdapter().GetPipePrefix(), ListenerType.VisualStudio);
			var container = new IpcCommandContainer(new IpcCommand[] { new IpcActivateCommand() });

			Assert.Equal(IpcResult.PipeNotFound, IpcService.Instance.Send(gone, container, 1000, false));
		}
	}
}
