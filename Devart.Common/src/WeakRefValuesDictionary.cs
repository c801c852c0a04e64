using System;
using System.Collections.Generic;

namespace Devart.Common
{
	/// <summary>
	/// Represents the weak reference-based dictionary.
	/// </summary>
	/// <typeparam name="TKey">The type of the key.</typeparam>
	/// <typeparam name="TValue">The type of the value.</typeparam>
	public class WeakRefValuesDictionary<TKey, TValue> where TValue : class
	{
		private int cleanupThreshold = 1000;

		/// <summary>
		/// Keys are held strongly and only values weakly, so an entry stays until its value is
		/// collected and it is pruned.
		/// </summary>
		Dictionary<TKey, WeakReference> dictionary = new Dictionary<TKey, WeakReference>();

		/// <summary>
		/// Adds the specified key and value to the dictionary.
		/// </summary>
		/// <param name="key">The object to use as the key.</param>
		/// <param name="value">The object to use as the value.</param>
		public void Add(TKey key, TValue value)
		{
			// Overwrites any existing entry for the key.
			dictionary[key] = new WeakReference(value);
			Cleanup();
		}

		/// <summary>
		/// Removes the specified key from the dictionary.
		/// </summary>
		/// <param name="key">The key to remove.</param>
		public void Remove(TKey key)
		{
			dictionary.Remove(key);
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>Non <c>null</c> if and only if pair has been found.</returns>
		public TValue GetValue(TKey key)
		{
			WeakReference value;
			dictionary.TryGetValue(key, out value);
			if (value != null)
			{
				var returnValue = value.Target as TValue;
				if (returnValue != null)
					return returnValue;

				// A collected value removes its entry and reads as null.
				dictionary.Remove(key);
			}
			
			return default(TValue);
		}

		private void Cleanup()
		{
			if (dictionary.Count < cleanupThreshold)
				return;

			// Keys are gathered first because a Dictionary cannot be modified while it is
			// enumerated.
			var removeKeys = new List<TKey>();
			foreach (KeyValuePair<TKey, WeakReference> pair in dictionary)
			{
				if (!pair.Value.IsAlive)
					removeKeys.Add(pair.Key);
			}

			foreach (TKey key in removeKeys)
				dictionary.Remove(key);

			GCNotifier.AdjustBufferSize(dictionary.Count, 1000, ref cleanupThreshold);
		}
	}
}
