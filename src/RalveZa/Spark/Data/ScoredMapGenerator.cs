/*
 * Produces a final scored map for one player against an opponent. Each side's map is the weighted
 * sum of every data collector's blurred map plus the shared strategy map at strategyMapWeight,
 * then normalized. The two side maps are then merged tile by tile with the configured algorithm
 * and normalized again.
 */
using UnityEngine;
using System.Collections.Generic;
using RalveZa.Spark.Utils;

namespace RalveZa.Spark.Data
{
	public class ScoredMapGenerator : ScriptableObject
	{
		public ScoredMapAlgorithm scoredMapAlgorithm;
		public List<ScoredMapDataCollector> dataCollectors = new List<ScoredMapDataCollector>();
		public float strategyMapWeight;
		public int strategyIterations;

		public void Init(string name)
		{
			this.name = name;
			hideFlags = HideFlags.HideInHierarchy;
		}

		public ScoredMap GenerateScoredMap(MapModel map, PlayerStateModel player, PlayerStateModel opponent, ScoredMap strategyMap)
		{
			// With no collectors or no algorithm, it logs an error and returns an empty map whose
			// reads all yield 0.
			if (dataCollectors == null || dataCollectors.Count == 0 || scoredMapAlgorithm == null)
			{
				SparkLogger.Error("Scored map '" + this.name + "' is not configured correctly!");
				return new ScoredMap();
			}

			ScoredMap curPlayerMap = CreatePlayerScoredMap(map, player, strategyMap);
			ScoredMap opponentPlayerMap = CreatePlayerScoredMap(map, opponent, strategyMap);

			ScoredMapCombiner scorer = new ScoredMapCombiner(map);

			return scorer.CreateCombinedMap(curPlayerMap, opponentPlayerMap, scoredMapAlgorithm);
		}

		private ScoredMap CreatePlayerScoredMap(MapModel map, PlayerStateModel player, ScoredMap strategyMap)
		{
			List<ScoredMap> scoredMaps = new List<ScoredMap>();
			List<float> weights = new List<float>();

			foreach (ScoredMapDataCollector dataCollector in dataCollectors)
			{
				scoredMaps.Add(dataCollector.ScoreMap(map, player));
				weights.Add(dataCollector.weight);
			}

			scoredMaps.Add(strategyMap);
			weights.Add(strategyMapWeight);

			ScoredMapCombiner scorer = new ScoredMapCombiner(map);

			return scorer.CreateCombinedMap(scoredMaps, weights);
		}

	}
}
