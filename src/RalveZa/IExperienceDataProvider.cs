/*
 * Experience levels as ExperienceVO, both enumerable and keyed by string. It also gives the
 * maximum level, the XP for the next level, and the level that unlocks a feature.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.promise.impl;

namespace RalveZa
{
		public interface IExperienceDataProvider : IEnumerable<ExperienceVO>
		{			
				long maxLevel { get; }

				long LevelForFeatureUnlock(string featureUnlock);

				long GetNextLevelXp(long level);

				bool ContainsKey(string key);

				ExperienceVO this[string key] { get; }

				void Init(Action completeCallback);

				Promise Init();	
		}
}
