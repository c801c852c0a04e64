using System;

namespace Devart.Common
{
	/// <summary>
	/// Represents result of executing process.
	/// </summary>
	[CLSCompliant(true)]
	public enum ProcessExecutorResult
	{
		/// <summary>
		/// Process has been executed ok.
		/// </summary>
		Ok = 0,
		/// <summary>
		/// Process has been executed with errors.
		/// </summary>
		Error = 1,
		/// <summary>
		/// Process has been cancelled by user.
		/// </summary>
		Cancelled = 2,
		/// <summary>
		/// Process timed out.
		/// </summary>
		TimeOut = 3,
	}
}
