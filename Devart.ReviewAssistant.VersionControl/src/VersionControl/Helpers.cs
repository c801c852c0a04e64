using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using Devart.Common;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Models;
#if CODE_ANALYSIS
using System.Diagnostics.CodeAnalysis;
#endif

namespace Devart.ReviewAssistant.VersionControl
{
	[Serializable]
	public class PythonDictionary : Dictionary<string, string>
	{
		public PythonDictionary() { }

		protected PythonDictionary(SerializationInfo info, StreamingContext context) :
			base(info, context) { }
	}

	public static class PythonParser
	{
		public static IList<PythonDictionary> Parser(byte[] byteArray, bool useUtf8)
		{
			Encoding encoding = useUtf8 ? Encoding.UTF8 : Encoding.Default;
			if (byteArray == null || byteArray.Length < 3 || byteArray[1] != 's')
				return null;
			IList<PythonDictionary> result = new List<PythonDictionary>();
			PythonDictionary dictionary = null;
			string key = null;
			for (int pos = 0; pos < byteArray.Length; )
			{
				if (byteArray[pos] == '{')
				{
					dictionary = new PythonDictionary();
					pos++;
				}
				else if (byteArray[pos] == '0')
				{
					result.Add(dictionary);
					dictionary = null;
					pos++;
				}
				else if (byteArray[pos] == 's' && pos + 5 < byteArray.Length)
				{
					int nextLength = BitConverter.ToInt32(byteArray, pos + 1);
					pos += 5;
					if (pos + nextLength >= byteArray.Length)
						break;
					string value = encoding.GetString(byteArray, pos, nextLength);
					pos += nextLength;
					if (key == null)
					{
						key = value;
						continue;
					}
					if (key.Length > 0)
					{
						dictionary[key] = value;
						if (key == "Error")
						{
							string origin;
							dictionary.TryGetValue("Origin", out origin);
							if (origin == "client-TOO-OLD")
								throw new VCException(value);
						}
					}
					key = null;
				}
				else
					break;
			}
			return result;
		}
	}

	public static class RevisionCache
	{
		private static List<KeyValuePair<string, IList<VCRevisionChange>>> _items =
			new List<KeyValuePair<string, IList<VCRevisionChange>>>();

		public static IList<VCRevisionChange> GetCachedChanges(VCConnection connection, string revisionId)
		{
			string itemKey = GetItemKey(connection, revisionId);
			return TrySetCached(itemKey, true);
		}

		public static void CacheChanges(VCConnection connection, string revisionId, IList<VCRevisionChange> changes, bool important)
		{
			if (!changes.IsReadOnly)
				changes = ReadOnlyCollection.Create(changes);

			string itemKey = GetItemKey(connection, revisionId);

			KeyValuePair<string, IList<VCRevisionChange>> newItem =
				new KeyValuePair<string, IList<VCRevisionChange>>(itemKey, changes);

			if (TrySetCached(itemKey, important) != null)
				_items[_items.FindIndex(pair => pair.Key == itemKey)] = newItem;
			else
				AddItem(newItem, important);
		}

#if CODE_ANALYSIS
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "We use this method in PerforceConnectionTest class.")]
#endif
		public static void ClearCache()
		{
			_items.Clear();
		}

		private static IList<VCRevisionChange> TrySetCached(string key, bool important)
		{
			int index = _items.FindIndex(pair => pair.Key == key);
			if (index < 0)
				return null;

			KeyValuePair<string, IList<VCRevisionChange>> entry = _items[index];
			_items.RemoveAt(index);

			AddItem(entry, important);

			return entry.Value;
		}

		private static void AddItem(KeyValuePair<string, IList<VCRevisionChange>> item, bool important)
		{
			if (important)
				_items.Add(item);
			else
			{
				int insertIndex = Math.Max(0, _items.Count - 768);
				_items.Insert(insertIndex, item);
			}

			if (_items.Count > 1024)
				_items.RemoveAt(0);
		}

		private static string GetItemKey(VCConnection connection, string revisionId)
		{
			RepositoryInfo repository = connection.RepositoryInfo;

			string remotePath;

			if (VCConnectionHelper.IsLocalRepository(repository.Type))
				remotePath = connection.WorkingDirectory;
			else
				remotePath = String.Format(CultureInfo.InvariantCulture, "{0}|{1}", repository.Host, repository.RemoteDirectory);

			return String.Format(CultureInfo.InvariantCulture, "{0}:{1}|{2}", repository.Type, remotePath, revisionId);
		}
	}

	public static class RevisionHelper
	{
		public static FileItemOperation GetFileItemOperation(this FileItemOperation earlierOperation,
			FileItemOperation laterOperation)
		{
			if (earlierOperation != laterOperation)
			{
				if (earlierOperation == FileItemOperation.Added && laterOperation == FileItemOperation.Modified)
					return FileItemOperation.Added;
				if (laterOperation == FileItemOperation.Added)
					return FileItemOperation.Modified;
			}

			return laterOperation;
		}

		public static string GetParentRevisionId(string revisionId)
		{
			if (!string.IsNullOrEmpty(revisionId))
			{
				VCShelveset shelveset = VCShelveset.Parse(revisionId);

				if (shelveset != null)
				{
					VCShelveset baseShelveset = shelveset.GetBase;

					return baseShelveset == null ? string.Empty : baseShelveset.ToRevisionId();
				}

				int indexOfDigit = -1;

				for (int index = 0; index < revisionId.Length; ++index)
				{
					if (Char.IsDigit(revisionId[index]))
					{
						indexOfDigit = index;
						break;
					}
				}

				if (indexOfDigit >= 0)
				{
					string prefix = revisionId.Substring(0, indexOfDigit);

					int oldRevisionNumber;
					if (int.TryParse(revisionId.Substring(indexOfDigit, revisionId.Length - indexOfDigit),
						out oldRevisionNumber) && oldRevisionNumber > 0)
						return prefix + (oldRevisionNumber - 1);
				}
			}

			return string.Empty;
		}
	}
}
