using System;
using System.Collections.Generic;

namespace Devart.ReviewAssistant.Store
{
    /// <summary>
    /// Helper class for easier instantiation of DictionarySerializationAdapter
    /// </summary>
    public static class DictionarySerializationAdapter
    {
        /// <summary>
        /// Creates new instance of DictionarySerializationAdapter for specified dictionary.
        /// </summary>
        /// <typeparam name="TKey">Type of keys of dictionary.</typeparam>
        /// <typeparam name="TValue">Type of values of dictionary.</typeparam>
        /// <param name="dictionary">The dictionary for serialization adapter.</param>
        /// <returns>New DictionarySerializationAdapter instance.</returns>
        public static DictionarySerializationAdapter<TKey, TValue> From<TKey, TValue>(Dictionary<TKey, TValue> dictionary)
        {
            return From(dictionary, null);
        }

        /// <summary>
        /// Creates new instance of DictionarySerializationAdapter for specified dictionary and filter.
        /// </summary>
        /// <typeparam name="TKey">Type of keys of dictionary.</typeparam>
        /// <typeparam name="TValue">Type of values of dictionary.</typeparam>
        /// <param name="dictionary">The dictionary for serialization adapter.</param>
        /// <param name="filter">The entrie filter. Adapter will serialize only those entries for which this filter returns true.</param>
        /// <returns>New DictionarySerializationAdapter instance.</returns>
        public static DictionarySerializationAdapter<TKey, TValue> From<TKey, TValue>(Dictionary<TKey, TValue> dictionary, Func<KeyValuePair<TKey, TValue>, bool> filter)
        {
            return new DictionarySerializationAdapter<TKey, TValue>(dictionary, filter);
        }
    }
}
