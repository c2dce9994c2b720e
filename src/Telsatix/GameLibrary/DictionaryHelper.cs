/*
 * Extension helpers over IDictionary that read a key with a fallback, or insert a value only when
 * the key is absent.
 */
using System;
using System.Collections.Generic;

namespace Telsatix.GameLibrary
{
	public static class DictionaryHelper
	{
		public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
		{
			TValue value;
			if (dict.TryGetValue(key, out value))
				return value;
			else
				return default(TValue);
		}

		/// <summary>
		/// The factory runs only on a miss, and its result is both stored and returned, so later
		/// calls get that same instance.
		/// </summary>
		public static TValue GetValueOrAddDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, Func<TValue> defaultValue)
		{
			TValue value;
			if (!dict.TryGetValue(key, out value)) {
				dict.Add(key, value = defaultValue());
			}
			return value;
		}

		public static TValue GetValueOrAddDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
			where TValue : new()
		{
			return dict.GetValueOrAddDefault(key, () => new TValue());
		}

		public static void EnsureValue<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, Func<TValue> value)
		{
			if (!dict.ContainsKey(key)) {
				dict.Add(key, value());
			}
		}
	}
}
