using System;

namespace Devart.Common.Ipc
{
	/// <summary>
	/// Represents type of the listener to be instantiated.
	/// </summary>
	[CLSCompliant(true)]
	public enum ListenerType
	{
		/// <summary>
		/// Standalone type.
		/// </summary>
		Standalone,
		/// <summary>
		/// Listener which is listening to Visual Studio.
		/// </summary>
		VisualStudio,
		/// <summary>
		/// Listener which is listening to the command line.
		/// </summary>
		CommandLine,
	}
}
