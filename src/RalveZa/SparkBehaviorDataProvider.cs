/*
 * Loads the "spark-behavior" manifest file, turns each JSON object into a SparkBehaviorVO through
 * BuildWeightMap, and keys it by its id for the indexer and GetFirst.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace RalveZa
{
	public class SparkBehaviorDataProvider : ISparkBehaviorDataProvider
	{
		private Dictionary<string, SparkBehaviorVO> sparkBehaviors;

		public SparkBehaviorDataProvider()
		{
		}

		[Inject]
		public IManifestFileDataProvider manifestFileData
		{
			get;
			set;
		}

		public SparkBehaviorVO this[string behaviorId]
		{
			get
			{
				return sparkBehaviors[behaviorId];
			}
		}

		public void Init(Action completeCallback)
		{
			// The dictionary is created before the request, so lookups made during loading throw
			// KeyNotFoundException rather than NullReferenceException.
			sparkBehaviors = new Dictionary<string, SparkBehaviorVO>();
			manifestFileData.GetFileData(GetDataId()).Then(delegate(string data)
			{
				List<JObject> list = JsonConvert.DeserializeObject<List<JObject>>(data);
				foreach (JObject item in list)
				{
					SparkBehaviorVO sparkBehaviorVO = new SparkBehaviorVO();
					sparkBehaviorVO.BuildWeightMap(item);
					// Indexer assignment lets a later object with the same id replace an earlier
					// one.
					sparkBehaviors[sparkBehaviorVO.id] = sparkBehaviorVO;
				}
				completeCallback();
			});
		}

		public SparkBehaviorVO GetFirst()
		{
			// Throws InvalidOperationException when no behaviors have been loaded.
			return sparkBehaviors.Values.First();
		}

		private string GetDataId()
		{
			return "spark-behavior";
		}
	}
}
