/*
 * Base class for the match data providers. Init configures the shared data container with the
 * subclass's id pattern and load method, then starts a load. Each received file passes through
 * OnDataLoaded, and OnAllDataDownloaded builds the key lookup where needed and fires the caller's
 * callback. Lookups read keyedData, which stays null until a load has keyed its data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RalveZa
{
	public abstract class MatchDataProvider<TItemData> : IMatchDataProvider<TItemData>
	{
		[Inject] public IMatchDataContainer matchDataContainer { get; set; }

		protected Action allCompleteCallback;

		protected List<TItemData> parsedData;
		protected Dictionary<string, TItemData> keyedData;

		protected abstract DataLoadMethod GetDataLoadMethod();

		protected abstract string GetDataId();

		public virtual void Init(Action callback)
		{
			parsedData = new List<TItemData>();
			// Lookups made before the new data is keyed see null rather than the previous load's
			// entries.
			keyedData = null;
			allCompleteCallback = callback;
			matchDataContainer.Setup(GetDataId(), GetDataLoadMethod());
			matchDataContainer.LoadLatestFileData(OnDataLoaded, OnAllDataDownloaded);
		}

		public virtual void Verify()
		{
		}

		public IEnumerator<TItemData> GetEnumerator()
		{
			return parsedData.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public TItemData this[string key]
		{
			get
			{
				// Unknown keys throw rather than return a default.
				if (!keyedData.ContainsKey(key))
				{
					throw new Exception("Could not find data of type " + typeof(TItemData).Name + " with key " + key);
				}
				return keyedData[key];
			}
		}

		public bool ContainsKey(string key)
		{
			if (keyedData == null)
			{
				BattleCoreLogger.Error("KeyedData is NULL! Data was probably not properly downloaded and/or parsed.");
				return false;
			}

			return keyedData.ContainsKey(key);
		}

		public bool TryGetValue(string key, out TItemData value)
		{
			return keyedData.TryGetValue(key, out value);
		}

		protected virtual List<TItemData> ParseData(string serializedData)
		{
			return JsonConvert.DeserializeObject<List<TItemData>>(serializedData);
		}

		protected virtual void OnDataLoaded(string data)
		{
			switch (GetDataLoadMethod())
			{
				case DataLoadMethod.SingleManifest:
					// Each file replaces the previous parse, so the last file received is the one
					// that stays.
					parsedData = ParseData(data);
					keyedData = GameDataParseUtil.CreateKeyedData(parsedData);
					break;
				case DataLoadMethod.OneItemPerManifest:
					// Each file holds one item and is deserialized directly, without ParseData.
					parsedData.Add(JsonConvert.DeserializeObject<TItemData>(data));
					break;
				case DataLoadMethod.MultipleItemsPerManifest:
					parsedData.AddRange(ParseData(data));
					break;
			}
		}

		protected void OnAllDataDownloaded()
		{
			// Appending methods key their data only once every file is in; SingleManifest data was
			// already keyed per file.
			if (GetDataLoadMethod() == DataLoadMethod.MultipleItemsPerManifest || GetDataLoadMethod() == DataLoadMethod.OneItemPerManifest)
			{
				keyedData = GameDataParseUtil.CreateKeyedData(parsedData);
			}

			if (allCompleteCallback != null)
			{
				Action callback = allCompleteCallback;
				// Cleared before the call, so the callback fires at most once per Init.
				allCompleteCallback = null;
				callback();
			}
		}
	}

	public enum DataLoadMethod
	{
		OneItemPerManifest,
		SingleManifest,
		MultipleItemsPerManifest,
		// The names MatchDataContainer reads the same methods under.
		latestOnly = SingleManifest,
		allFilesForId = OneItemPerManifest,
		allVariations = MultipleItemsPerManifest
	}
}
