using System;
using System.IO;

namespace Devart.Common.Ipc
{
	/// <summary>
	/// Defines IPC adapter for communication between several programs.
	/// </summary>
	/// <typeparam name="TCommand">Type of command.</typeparam>
	/// <typeparam name="TResult">Type of command result.</typeparam>
	public interface IIpcAdapter<TCommand, TResult>
	{
		#region Thread safety

		/// <summary>
		/// Invokes method with arguments synchronized with UI thread.
		/// </summary>
		/// <param name="method">The method.</param>
		/// <param name="args">The arguments.</param>
		/// <returns>Result of method call.</returns>
		Object SafeInvoke(Delegate method, params Object[] args);

		/// <summary>
		/// Begins invoke method with arguments synchronized with UI thread.
		/// </summary>
		/// <param name="method">The method.</param>
		/// <param name="args">The arguments.</param>
		void BeginInvoke(Delegate method, params Object[] args);

		#endregion

		#region Serialization support

		/// <summary>
		/// Serializes the command.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="command">The command.</param>
		void SerializeCommand(Stream stream, ref TCommand command);

		/// <summary>
		/// Deserializes the command.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="command">The command.</param>
		void DeserializeCommand(Stream stream, ref TCommand command);

		#endregion

		#region Common methods

		/// <summary>
		/// Gets the pipe prefix.
		/// </summary>
		/// <returns>Pipe prefix.</returns>
		String GetPipePrefix();

		/// <summary>
		/// Converts result to int.
		/// </summary>
		/// <param name="result">The result.</param>
		/// <returns>Int value of result.</returns>
		Int32 ResultToInt(TResult result);

		/// <summary>
		/// Converts int to result.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>Result object.</returns>
		TResult IntToResult(Int32 value);

		/// <summary>
		/// Gets the processed result (successful).
		/// </summary>
		/// <returns>Processed result object.</returns>
		TResult GetProcessedResult();

		/// <summary>
		/// Gets the failed result.
		/// </summary>
		/// <returns>Failed result object.</returns>
		TResult GetFailedResult();

		/// <summary>
		/// Gets the timeout result.
		/// </summary>
		/// <returns>Timeout result object.</returns>
		TResult GetTimeoutResult();

		/// <summary>
		/// Determines whether two results are equal.
		/// </summary>
		/// <param name="result1">The result1.</param>
		/// <param name="result2">The result2.</param>
		/// <returns>
		/// 	<c>true</c> if two results are equal; otherwise, <c>false</c>.
		/// </returns>
		Boolean AreResultsEqual(TResult result1, TResult result2);

		/// <summary>
		/// Determines whether specified command is ping command.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <returns>
		/// 	<c>true</c> if command is ping command; otherwise, <c>false</c>.
		/// </returns>
		Boolean IsPingCommand(ref TCommand command);

		/// <summary>
		/// Gets the ping command object.
		/// </summary>
		/// <returns>Ping command object.</returns>
		TCommand GetPingCommand();

		/// <summary>
		/// Gets the name of the command.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <returns>Name of the command.</returns>
		String GetCommandName(ref TCommand command);

		/// <summary>
		/// Gets the app close listener.
		/// </summary>
		/// <returns>App close listener object.</returns>
		AppCloseListenerBase GetAppCloseListener();

		#endregion
	}
}
