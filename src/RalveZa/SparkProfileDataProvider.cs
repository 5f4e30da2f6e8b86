/*
 * Loads the "spark-profile" manifest file into SparkProfileVO entries keyed by
 * GameDataParseUtil.CreateKeyedData, then serves lookups by id, a list of all profiles and key
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace RalveZa
{
	public class SparkProfileDataProvider : ISparkProfileDataProvider
	{
		private Dictionary<string, SparkProfileVO> sparkProfiles;

		public SparkProfileDataProvider()
		{
		}

		[Inject]
		public IManifestFileDataProvider manifestFileData
		{
			get;
			set;
		}

		public void Init(Action completeCallback)
		{
			manifestFileData.GetFileData(GetDataId()).Then(delegate(string data)
			{
				sparkProfiles = GameDataParseUtil.CreateKeyedData<SparkProfileVO>(data, null);
				completeCallback();
			});
		}

		private string GetDataId()
		{
			return "spark-profile";
		}

		public List<SparkProfileVO> GetListData()
		{
			// Copies the values into a new list on each call.
			return sparkProfiles.Values.ToList();
		}

		public SparkProfileVO this[string profileId]
		{
			get
			{
				return sparkProfiles[profileId];
			}
		}

		/// <summary>
		/// Lets callers test an id first, since the indexer throws on an unknown id.
		/// </summary>
		public bool ContainsKey(string profileId)
		{
			return sparkProfiles.ContainsKey(profileId);
		}
	}
}
