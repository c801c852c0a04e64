using System;

namespace Devart.Common.Ipc
{

/// <summary>
/// Provides data for the Commands.
/// </summary>
/// <typeparam name="TCommand">Type of command that is being processed.</typeparam>
/// <typeparam name="TResult">Type of command's value that was or was not processed.</typeparam>
public class IpcCommandEventArgs<TCommand, TResult> : EventArgs
	where TCommand : struct
	where TResult : struct
{
	/// <summary>
	/// Command is fixed at construction. Result is set by a handler and read back by the raiser
	/// after the event; it stays default(TResult) if no handler sets it.
	/// </summary>
	private TCommand command;
	private TResult commandResult;

	/// <summary>
	/// Initializes a new instance of the <see cref="IpcCommandEventArgs&lt;TCommand,TResult&gt;"/> class.
	/// </summary>
	/// <param name="command">The command value.</param>
	public IpcCommandEventArgs(TCommand command)
	{
		Command = command;
	}

	/// <summary>
	/// Gets the command.
	/// </summary>
	/// <value>The command.</value>
	public TCommand Command
	{
		get { return command; }
		private set { command = value; }
	}

	/// <summary>
	/// Gets or sets the command result.
	/// </summary>
	/// <value>The command result.</value>
	public TResult Result
	{
		get { return commandResult; }
		set { commandResult = value; }
	}
}

}
