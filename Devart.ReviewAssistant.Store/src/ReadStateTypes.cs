/*
 * Small value types for tracking read state. An item's read state is paired with a stamp, and a
 * file is keyed by its path hash and review repository. Both compare by value.
 * DictionarySerializationAdapter presents a dictionary as a sequence of Entry objects, optionally
 * filtered, and fills it again entry by entry through Add.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Devart.ReviewAssistant.Common;

namespace Devart.ReviewAssistant.Store
{
    /// <summary>
    /// The read state of an item with the stamp it was read at.
    /// </summary>
    public class ItemReadState<TStamp> : IEquatable<ItemReadState<TStamp>> where TStamp : IEquatable<TStamp>
    {
        public TStamp Stamp { get; set; }

        public ReadState ReadState { get; set; }

        public bool Equals(ItemReadState<TStamp> other)
        {
            // Both the read state and the stamp must match, and two null stamps count as equal.
            return other != null && ReadState == other.ReadState && Equals(Stamp, other.Stamp);
        }

        /// <summary>
        /// For a value-type stamp the null test is always false, so the comparison goes straight to
        /// TStamp.Equals.
        /// </summary>
        private static bool Equals(TStamp a, TStamp b)
        {
            return a == null ? b == null : a.Equals(b);
        }
    }

    /// <summary>
    /// A file of a review repository, by the hash of its relative path.
    /// </summary>
    public class FileItemKey : IEquatable<FileItemKey>
    {
        public FileItemKey()
        {
        }

        public FileItemKey(int relativePathHash, Guid reviewRepositoryId)
        {
            RelativePathHash = relativePathHash;
            ReviewRepositoryId = reviewRepositoryId;
        }

        public int RelativePathHash { get; set; }

        public Guid ReviewRepositoryId { get; set; }

        public bool Equals(FileItemKey other)
        {
            // A null key is never equal, and both the path hash and the repository must match.
            return other != null && RelativePathHash == other.RelativePathHash && ReviewRepositoryId == other.ReviewRepositoryId;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as FileItemKey);
        }

        public override int GetHashCode()
        {
            // Equal keys give equal hashes; for example, a path hash of 5 with a repository hash
            // of 3 gives 5 ^ 3 = 6.
            return RelativePathHash ^ ReviewRepositoryId.GetHashCode();
        }
    }

    /// <summary>
    /// The edition and revision of a file at the time it was read.
    /// </summary>
    public class FileItemStamp : IEquatable<FileItemStamp>
    {
        public int EditionNo { get; set; }

        public int RevisionHash { get; set; }

        public bool Equals(FileItemStamp other)
        {
            return other != null && EditionNo == other.EditionNo && RevisionHash == other.RevisionHash;
        }
    }

    /// <summary>
    /// Lets XmlSerializer write a dictionary as a list of entries and read it back through Add.
    /// </summary>
    public class DictionarySerializationAdapter<TKey, TValue> : IEnumerable<DictionarySerializationAdapter<TKey, TValue>.Entry>
    {
        private readonly Dictionary<TKey, TValue> dictionary;
        private readonly Func<KeyValuePair<TKey, TValue>, bool> filter;

        /// <summary>
        /// Starts with an empty dictionary and no filter, so a reader can create the adapter and
        /// then fill it through Add.
        /// </summary>
        public DictionarySerializationAdapter()
            : this(new Dictionary<TKey, TValue>(), null)
        {
        }

        public DictionarySerializationAdapter(Dictionary<TKey, TValue> dictionary, Func<KeyValuePair<TKey, TValue>, bool> filter)
        {
            this.dictionary = dictionary;
            this.filter = filter;
        }

        public void Add(Entry entry)
        {
            // The indexer is used rather than Dictionary.Add, so a repeated key keeps its last
            // value instead of throwing.
            dictionary[entry.Key] = entry.Value;
        }

        public IEnumerator<Entry> GetEnumerator()
        {
            // The filter applies only when enumerating. Each Entry is a new object, so changing
            // one does not change the dictionary.
            return dictionary.Where(pair => filter == null || filter(pair))
                .Select(pair => new Entry { Key = pair.Key, Value = pair.Value })
                .GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public class Entry
        {
            public TKey Key { get; set; }

            public TValue Value { get; set; }
        }
    }
}
