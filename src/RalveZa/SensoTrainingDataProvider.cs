/*
 * Loads the "skirmish/senso-training-config" manifest file when Init is called, flattens its JSON
 * into one string dictionary, and answers the indexer from it; completeCallback runs after
 * parsing.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace RalveZa
{
	public class SensoTrainingDataProvider : ISensoTrainingDataProvider
	{
		private Dictionary<string, string> parsedData;

		public SensoTrainingDataProvider()
		{
		}

		[Inject]
		public IManifestFileDataProvider manifestFileData
		{
			get;
			set;
		}

		public string this[string unitClass]
		{
			get
			{
				// Throws KeyNotFoundException for an unknown key, and parsedData is null until
				// loading finishes.
				return parsedData[unitClass];
			}
		}

		public void Init(Action completeCallback)
		{
			manifestFileData.GetFileData(GetDataId()).Then(delegate(string data)
			{
				OnDataLoaded(data);
				completeCallback();
			});
		}

		private string GetDataId()
		{
			return "skirmish/senso-training-config";
		}

		private void OnDataLoaded(string data)
		{
			parsedData = new Dictionary<string, string>();
			JArray jArray = JArray.Parse(data);
			foreach (JObject item in jArray)
			{
				// Keys from every array object share one dictionary, so a key that appears in two
				// objects makes Add throw; each value is stored as its token's ToString text.
				foreach (KeyValuePair<string, JToken> item2 in item)
				{
					parsedData.Add(item2.Key, item2.Value.ToString());
				}
			}
		}
	}
}
