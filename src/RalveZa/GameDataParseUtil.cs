/*
 * Builds a dictionary from a JSON array or an already parsed list, keyed by a given selector or,
 * by default, by each item's IIdentifiable id; null or empty input gives an empty dictionary.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Newtonsoft.Json;

namespace RalveZa
{
	public static class GameDataParseUtil
	{
		public static Dictionary<string, T> CreateKeyedData<T>(string listData, Func<T, string> keySelector = null)
		{
			return CreateKeyedData<T>(JsonConvert.DeserializeObject<List<T>>(listData), keySelector);
		}

		public static Dictionary<string, T> CreateKeyedData<T>(List<T> parsedData, Func<T, string> keySelector = null)
		{
			var dictionaryReturn = new Dictionary<string, T>();

			if (parsedData == null || parsedData.Count == 0)
			{
				return dictionaryReturn;
			}

			if (keySelector == null)
			{
				Type classType = typeof(T);
				// The default key needs T itself to implement IIdentifiable; a subtype that does
				// is not enough.
				if (!classType.GetInterfaces().Contains(typeof(IIdentifiable)))
				{
					throw new NullReferenceException("Property 'id' does not exist for type : " + classType.Name);
				}

				keySelector = (T item) => ((IIdentifiable)item).id;
			}

			foreach (T item in parsedData)
			{
				string key = keySelector(item);

				// A repeated key is logged and the first item keeps it.
				if (dictionaryReturn.ContainsKey(key))
					BattleCoreLogger.Error("Duplicate key : " + key + " for type : " + typeof(T).Name);
				else
					dictionaryReturn.Add(key, item);
			}

			return dictionaryReturn;
		}
	}
}
