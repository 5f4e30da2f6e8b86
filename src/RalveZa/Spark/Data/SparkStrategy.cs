using UnityEngine;

namespace RalveZa.Spark.Data
{
    /// <summary>
    /// A strategy of the asset: its scored map, which every scored map generator mixes in, marks
    /// what the agent goes for, the tiles of the enemy's living units.
    /// </summary>
    public class SparkStrategy : ScriptableObject
    {
        public ScoredMap scoredStrategyMap { get; private set; }

        public void GenerateStrategyData(SparkStrategyParams strategyParams)
        {
            scoredStrategyMap = new ScoredMap();
            foreach (UnitModel enemyUnit in strategyParams.enemyUnits.units)
            {
                if (enemyUnit.currentTile != null)
                {
                    scoredStrategyMap[enemyUnit.currentTile] = 1f;
                }
            }
        }
    }
}
