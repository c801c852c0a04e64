/*
 * Names one listener's pipe by prefix, listener type, process id and GUID, joined with dots.
 * Create builds one for the current process with a fresh GUID, and Parse reads such a name back.
 * Equality and hashing use the GUID alone.
 */
using System;
using System.Diagnostics;

namespace Devart.Common.Ipc {
	[CLSCompliant(true)]
	public class PipeIdentifier : IEquatable<PipeIdentifier> {
		public Guid guid;
		private ListenerType listenerType;
		private int processId;
		private string pipePrefix;

		private PipeIdentifier() { }
		public ListenerType ListenerType { get { return listenerType; } }
		public Guid Guid { get { return guid; } }
		public int ProcessId { get { return processId; } }
		
		public string PipeName {
			get {
				// With prefix "P", listener type 2 and process 1234 this gives "P.2.1234.", then
				// the GUID. Parse accepts only four dot-separated parts, so a prefix containing a
				// dot would not parse back.
				return string.Format(@"{0}.{1}.{2}.{3}", pipePrefix, (int)ListenerType, ProcessId, Guid);
			}
		}

		public static PipeIdentifier Create(string aPipePrefix, ListenerType listenerType) {
			PipeIdentifier pipeIdentifier = new PipeIdentifier();
			pipeIdentifier.pipePrefix = aPipePrefix;
			pipeIdentifier.listenerType = listenerType;
			pipeIdentifier.processId = Process.GetCurrentProcess().Id;
			pipeIdentifier.guid = Guid.NewGuid();

			return pipeIdentifier;
		}

		/// <returns>null if text does not represent a PipeIdentifier</returns>
		public static PipeIdentifier Parse(string aPipePrefix, string text) {
			if (text != null) {
				string[] split = text.Split('.');
				if (split.Length == 4) {
					if (split[0] == aPipePrefix) {
						try {
							PipeIdentifier pipeIdentifier = new PipeIdentifier();
							pipeIdentifier.pipePrefix = aPipePrefix;
							// The cast accepts any integer, even one that is not a named
							// ListenerType.
							pipeIdentifier.listenerType = (ListenerType)Int32.Parse(split[1]);
							pipeIdentifier.processId = Int32.Parse(split[2]);
							pipeIdentifier.guid = new Guid(split[3]);
							return pipeIdentifier;
						}
						catch (FormatException) { }
					}
				}
			}
			return null;
		}

		public override string ToString() {
			return PipeName;
		}

		/// <summary>
		/// Matches Equals, which compares GUIDs only, so identifiers differing only in prefix or
		/// process count as equal.
		/// </summary>
		public override int GetHashCode() {
			return Guid.GetHashCode();
		}

		public override bool Equals(object obj) {
			return Equals(obj as PipeIdentifier);
		}

		public bool Equals(PipeIdentifier other) {
			return other != null && other.Guid == this.Guid;
		}
	}
}
