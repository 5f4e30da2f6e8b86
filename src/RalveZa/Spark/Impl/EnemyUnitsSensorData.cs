using System.Collections.Generic;

namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// The living units of the controlling player's opponent.
    /// </summary>
    public class EnemyUnitsSensorData
    {
        public EnemyUnitsSensorData(List<UnitModel> units)
        {
            this.units = units;
        }

        public List<UnitModel> units { get; private set; }
    }
}
