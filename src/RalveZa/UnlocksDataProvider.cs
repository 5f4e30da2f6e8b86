/*
 * Loads the "unlocks" manifest file into FeatureUnlocksVO entries keyed by feature_unlock_tag
 * through GameDataParseUtil.CreateKeyedData, and serves them through the tag indexer once Init has
 * finished.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
namespace RalveZa
{
	public class UnlocksDataProvider : IUnlocksDataProvider
	{
		private Dictionary<string, FeatureUnlocksVO> unlockData;

		public UnlocksDataProvider()
		{
		}

		[Inject]
		public IManifestFileDataProvider manifestFileData
		{
			get;
			set;
		}

		public FeatureUnlocksVO this[string tag]
		{
			get
			{
				// Throws KeyNotFoundException for a tag with no entry.
				return unlockData[tag];
			}
		}

		public void Init(Action completeCallback)
		{
			manifestFileData.GetFileData(GetDataId()).Then(delegate(string data)
			{
				unlockData = GameDataParseUtil.CreateKeyedData(data, (FeatureUnlocksVO vo) => vo.feature_unlock_tag);
				completeCallback();
			});
		}

		private string GetDataId()
		{
			return "unlocks";
		}
	}
}
