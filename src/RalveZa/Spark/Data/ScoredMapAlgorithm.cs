/*
 * Defines how a tile's score on the player's map and its score on the opponent's map merge into
 * one value. Each rule is its own subclass, tagged by an id attribute. Init names the asset and
 * hides it from the hierarchy.
 */
using UnityEngine;

namespace RalveZa.Spark.Data
{
	public abstract class ScoredMapAlgorithm : ScriptableObject
	{
		public void Init(string algoName)
		{
			this.name = algoName;
			hideFlags = HideFlags.HideInHierarchy;
		}

		public abstract float GetScore(float playerMap, float opponentMap);
	}

	[ScoredMapAlgorithm("EnemyInfluence")]
	public class EnemyInfluenceMapAlgorithm : ScoredMapAlgorithm
	{
		public override float GetScore (float playerMap, float opponentMap)
		{
			// Negative where the player leads; the combiner's normalization later maps the lowest
			// value to 0.
			return opponentMap - playerMap;
		}
	}

	[ScoredMapAlgorithm("Enemy")]
	public class EnemyOnlyMapAlgorithm : ScoredMapAlgorithm
	{
		public override float GetScore (float playerMap, float opponentMap)
		{
			return opponentMap;
		}
	}

	[ScoredMapAlgorithm("PlayerInfluence")]
	public class PlayerInfluenceMapAlgorithm : ScoredMapAlgorithm
	{
		public override float GetScore (float playerMap, float opponentMap)
		{
			return playerMap - opponentMap;
		}
	}

	[ScoredMapAlgorithm("Player")]
	public class PlayerOnlyMapAlgorithm : ScoredMapAlgorithm
	{
		public override float GetScore (float playerMap, float opponentMap)
		{
			return playerMap;
		}
	}

	[ScoredMapAlgorithm("Tension")]
	public class TensionMapAlgorithm : ScoredMapAlgorithm
	{
		public override float GetScore (float playerMap, float opponentMap)
		{
			return playerMap + opponentMap;
		}
	}

	[ScoredMapAlgorithm("Vulnerability")]
	public class VulnerabilityMapAlgorithm : ScoredMapAlgorithm
	{
		public override float GetScore (float playerMap, float opponentMap)
		{
			// Equals twice the smaller input: 3 and 5 give 8 - 2 = 6, so a tile scores high only
			// when both sides do.
			return playerMap + opponentMap - Mathf.Abs (playerMap - opponentMap);
		}
	}
}
