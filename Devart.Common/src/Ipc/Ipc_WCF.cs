using System;

namespace Devart.Common.Ipc
{
	/// <summary>
	/// Represents Ipc command type.
	/// </summary>
	/// <typeparam name="TCommand">Command ID type.</typeparam>
	/// <typeparam name="TResult">Command exec result type.</typeparam>
	/// <param name="sender">Sender object.</param>
	/// <param name="e">Event params.</param>
	public delegate void IpcCommandEventHandler<TCommand, TResult>(Object sender, IpcCommandEventArgs<TCommand, TResult> e)
		where TCommand : struct
		where TResult : struct;
}
