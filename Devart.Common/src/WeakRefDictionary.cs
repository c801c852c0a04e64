using System;
using System.Collections.Generic;

namespace Devart.Common
{
	/// <summary>
	/// Represents the weak reference-based dictionary.
	/// </summary>
	/// <typeparam name="TKey">The type of the key.</typeparam>
	/// <typeparam name="TValue">The type of the value.</typeparam>
	public class WeakRefDictionary<TKey, TValue> where TKey : class where TValue : class
	{
		private int count;
		private int cleanupThreshold = 1000;

		/// <summary>
		/// Buckets are keyed by the key's hash code and compared with Object.Equals. Key and value
		/// are both weak, so a pair vanishes when either is collected.
		/// </summary>
		private Dictionary<int, List<KeyValuePair<WeakReference, WeakReference>>> dictionary = new Dictionary<int, List<KeyValuePair<WeakReference, WeakReference>>>();

		/// <summary>
		/// Adds the specified key and value to the dictionary.
		/// </summary>
		/// <param name="key">The object to use as the key.</param>
		/// <param name="value">The object to use as the value.</param>
		public void Add(TKey key, TValue value)
		{
			int hashCode = key.GetHashCode();
			List<KeyValuePair<WeakReference, WeakReference>> pairs;
			if (dictionary.TryGetValue(hashCode, out pairs))
			{
				int i = 0;
				while (i < pairs.Count)
				{
					KeyValuePair<WeakReference, WeakReference> pair = pairs[i];
					var keyToCheck = pair.Key.Target as TKey;
					// Dead pairs are pruned on the way, and an equal key is replaced, so a bucket
					// holds at most one live pair per key.
					if (keyToCheck == null || !pair.Value.IsAlive || Object.Equals(keyToCheck, key))
					{
						pairs.RemoveAt(i);
						count--;
						continue;
					}
					 
					i++;
				}
			}
			else
			{
				pairs = new List<KeyValuePair<WeakReference, WeakReference>>();
				dictionary.Add(hashCode, pairs);
			}

			pairs.Add(new KeyValuePair<WeakReference, WeakReference>(new WeakReference(key), new WeakReference(value)));
			count++;
			Cleanup();
		}

		/// <summary>
		/// Removes the specified key from the dictionary.
		/// </summary>
		/// <param name="key">The key to remove.</param>
		public void Remove(TKey key)
		{
			int hashCode = key.GetHashCode();

			List<KeyValuePair<WeakReference, WeakReference>> pairs;
			if (dictionary.TryGetValue(hashCode, out pairs))
			{
				int i = 0;
				while (i < pairs.Count)
				{
					KeyValuePair<WeakReference, WeakReference> pair = pairs[i];
					var keyToCheck = pair.Key.Target as TKey;
					if (keyToCheck == null || !pair.Value.IsAlive || Object.Equals(keyToCheck, key))
					{
						pairs.RemoveAt(i);
						count--;
						continue;
					}

					i++;
				}

				if (pairs.Count == 0)
					dictionary.Remove(hashCode);
			}
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>Non <c>null</c> if and only if pair has been found.</returns>
		public TValue GetValue(TKey key)
		{
			return GetValue(key.GetHashCode(), key);
		}

		private TValue GetValue(int hashCode, TKey key)
		{
			List<KeyValuePair<WeakReference, WeakReference>> pairs;
			if (dictionary.TryGetValue(hashCode, out pairs))
			{
				int i = 0;
				while (i < pairs.Count)
				{
					KeyValuePair<WeakReference, WeakReference> pair = pairs[i];

					var keyToCheck = pair.Key.Target as TKey;
					var valueToReturn = pair.Value.Target as TValue;
					
					if (keyToCheck == null || valueToReturn == null)
					{
						pairs.RemoveAt(i);
						count--;
						continue;
					}

					if (Object.Equals(keyToCheck, key))
						return valueToReturn;

					i++;
				}

				if (pairs.Count == 0)
					dictionary.Remove(hashCode);
			}

			// Null when the key is absent or its pair was collected.
			return default(TValue);
		}

		private void Cleanup()
		{
			if (count < cleanupThreshold)
				return;

			// Keys are copied because GetValue may remove buckets. A null key matches no live
			// pair, so each call only prunes dead ones.
			var keys = new List<int>(dictionary.Keys);
			foreach (int key in keys)
				GetValue(key, default(TKey));

			GCNotifier.AdjustBufferSize(count, 1000, ref cleanupThreshold);
		}
	}
}
