using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using strange.extensions.promise.impl;

namespace RalveZa
{
	/// <summary>
	/// The player levels of the game data, keyed by level: the experience a level takes, counted
	/// from the start, and the features and rewards it brings.
	/// </summary>
	public class ExperienceDataProvider : IExperienceDataProvider
	{
		private Dictionary<string, ExperienceVO> experienceData = new Dictionary<string, ExperienceVO>();

		[Inject]
		public IManifestFileDataProvider manifestFileData { get; set; }

		public long maxLevel
		{
			get { return experienceData.Keys.Select(long.Parse).DefaultIfEmpty(0).Max(); }
		}

		/// <summary>
		/// The first level that unlocks the feature; 0 when no level does.
		/// </summary>
		public long LevelForFeatureUnlock(string featureUnlock)
		{
			return experienceData
				.Where(level => level.Value.feature_unlock_tag != null && level.Value.feature_unlock_tag.Contains(featureUnlock))
				.Select(level => long.Parse(level.Key))
				.DefaultIfEmpty(0)
				.Min();
		}

		/// <summary>
		/// The experience the next level takes; past the last level, more than can be earned.
		/// </summary>
		public long GetNextLevelXp(long level)
		{
			ExperienceVO next;
			return experienceData.TryGetValue((level + 1).ToString(), out next) ? next.experience : long.MaxValue;
		}

		public bool ContainsKey(string key)
		{
			return experienceData.ContainsKey(key);
		}

		public ExperienceVO this[string key]
		{
			get { return experienceData[key]; }
		}

		public void Init(Action completeCallback)
		{
			Init().Then(completeCallback);
		}

		public Promise Init()
		{
			var promise = new Promise();
			manifestFileData.GetFileData(GetDataId()).Then(delegate(string data)
			{
				experienceData = JsonConvert.DeserializeObject<Dictionary<string, ExperienceVO>>(data);
				promise.Dispatch();
			});
			return promise;
		}

		private string GetDataId()
		{
			return "experience";
		}

		public IEnumerator<ExperienceVO> GetEnumerator()
		{
			return experienceData.OrderBy(level => long.Parse(level.Key)).Select(level => level.Value).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
