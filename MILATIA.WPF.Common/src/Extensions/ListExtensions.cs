/*
 * Helpers for bulk removal, removal by dictionary key with a callback, guarded lookups,
 * string-converting reads and list copying.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace MILATIA.WPF.Common.Extensions
{
	public static class ListExtensions
	{
		/// <summary>
		/// Removes one occurrence of each listed item; absent items are skipped, and null or empty
		/// arguments do nothing.
		/// </summary>
		public static void RemoveAll(this IList list, IList itemsToRemove)
		{
			if (list == null || itemsToRemove == null || list.Count <= 0 || itemsToRemove.Count <= 0)
			{
				return;
			}

			for (int i = 0; i < itemsToRemove.Count; i++)
			{
				list.Remove(itemsToRemove[i]);
			}
		}

		/// <summary>
		/// Removes the value stored under itemKey from list; the dictionary entry stays, and
		/// onSucceeded is started through BeginInvoke without waiting for it.
		/// </summary>
		public static bool Remove<TKey, TValue>(this ICollection<TValue> list, Dictionary<TKey, TValue> itemsDictionary, TKey itemKey, Action<TValue> onSucceeded)
		{
			TValue removedItem;
			if (itemsDictionary.TryGetValue(itemKey, out removedItem))
			{
				if (list.Remove(removedItem))
				{
					onSucceeded?.BeginInvoke(removedItem, null, null);
					return true;
				}
			}
			return false;
		}

		public static TOut SafeChange<TKey, TValue, TOut>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<KeyValuePair<TKey, TValue>, TOut> action)
		{
			TValue value;
			if (dictionary.TryGetValue(key, out value))
			{
				return action(new KeyValuePair<TKey, TValue>(key, value));
			}
			return default(TOut);
		}

		/// <summary>
		/// Not an extension method. A stored string goes through T's TypeConverter, so "42" with T
		/// int yields 42; other values come back only when already a T, otherwise default.
		/// </summary>
		public static T GetValue<T>(IDictionary<string, object> dictionary, string key)
		{
			object obj = null;
			if (dictionary.TryGetValue(key, out obj))
			{
				if (obj is string)
				{
					var converter = TypeDescriptor.GetConverter(typeof(T));
					if (converter != null)
					{
						return (T)converter.ConvertFrom(obj);
					}
				}
				else if (obj is T)
				{
					return (T)obj;
				}
			}
			return default(T);
		}

		public static void CopyItemsTo<T>(this IList<T> inList, IList<T> outList)
		{
			outList.Clear();
			foreach (var item in inList)
			{
				outList.Add(item);
			}
		}
	}
}
