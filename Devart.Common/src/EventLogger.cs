using System.Diagnostics;

namespace Devart.Common
{
	/// <summary>
	/// Writes entries to the Windows application event log.
	/// </summary>
	public static class EventLogger
	{
		private const string Source = "Review Assistant";

		public static void WriteEntry(string message, EventLogEntryType type)
		{
			EventLog.WriteEntry(Source, message, type);
		}
	}
}
