using System;
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
	/// <summary>
	/// List helpers the battle core and the client call on their collections.
	/// </summary>
	public static class CollectionExtensions
	{
		/// <summary>
		/// Adds the item at the end, so Last() gives the newest one.
		/// </summary>
		public static void Push<T>(this List<T> list, T item)
		{
			list.Add(item);
		}

		/// <summary>
		/// For example "[a, b, c]".
		/// </summary>
		public static string PrintElements<T>(this IEnumerable<T> source)
		{
			return "[" + string.Join(", ", source.Select(item => item == null ? "null" : item.ToString()).ToArray()) + "]";
		}

		/// <summary>
		/// One item per key, in the order the keys first appear, each the last item with that key.
		/// For example the per-salvo hits on one unit give its hit from the last salvo.
		/// </summary>
		public static IEnumerable<T> ReplaceDistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
		{
			List<TKey> keys = new List<TKey>();
			Dictionary<TKey, T> lastByKey = new Dictionary<TKey, T>();
			foreach (T item in source)
			{
				TKey key = keySelector(item);
				if (!lastByKey.ContainsKey(key))
				{
					keys.Add(key);
				}
				lastByKey[key] = item;
			}
			return keys.Select(key => lastByKey[key]);
		}
	}
}
