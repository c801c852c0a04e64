namespace Devart.ReviewAssistant.Common
{
	/// <summary>
	/// Member order sets numeric values sent between processes; append new commands, never reorder.
	/// </summary>
	public enum IpcCommandType
	{
		Unknown,
		Ping,
		OpenUri,
		ReviewReadState,
		CommentReadState,
		FileItemReadState,
		HideClipboardLink,
		Activate,
	}

	/// <summary>
	/// Outcome of an inter-process command, returned to the sender.
	/// </summary>
	public enum IpcResult
	{
		/// <summary>
		/// The command executed successfully.
		/// </summary>
		Success,
		/// <summary>
		/// Unknown command.
		/// </summary>
		NotSupported,
		/// <summary>
		/// Timeout reached.
		/// </summary>
		Timeout,
		/// <summary>
		/// Unknown error.
		/// </summary>
		Error,
		/// <summary>
		/// No pipe of the listener exists: the program has exited.
		/// </summary>
		PipeNotFound,
	}
}
