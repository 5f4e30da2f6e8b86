/*
 * Typed keys naming each parameter a candidate action can carry; SparkActionParams stores values
 * by the key's name and casts them back to the key's type argument when read through the key.
 */
namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// The keys of the action parameters; an action node's output slots are named after them.
    /// </summary>
    public static class SparkActionParamKeys
    {
        /// <summary>
        /// Unit, TargetUnit and EnemyUnit all hold UnitModel, so the type argument does not catch
        /// one used in place of another.
        /// </summary>
        public static readonly SparkActionParamKey<UnitModel> Unit = new SparkActionParamKey<UnitModel>("Unit");
        public static readonly SparkActionParamKey<UnitModel> TargetUnit = new SparkActionParamKey<UnitModel>("TargetUnit");
        public static readonly SparkActionParamKey<AttackComponentModel> AttackComponent = new SparkActionParamKey<AttackComponentModel>("AttackComponent");
        public static readonly SparkActionParamKey<TileModel> AttackPosition = new SparkActionParamKey<TileModel>("AttackPosition");
        /// <summary>
        /// CaptureTarget, ProducingBuilding and SuperPowerBuilding share BuildingModel in the same
        /// way.
        /// </summary>
        public static readonly SparkActionParamKey<BuildingModel> CaptureTarget = new SparkActionParamKey<BuildingModel>("CaptureTarget");
        public static readonly SparkActionParamKey<BuildingModel> ProducingBuilding = new SparkActionParamKey<BuildingModel>("ProducingBuilding");
        public static readonly SparkActionParamKey<string> CeoConfig = new SparkActionParamKey<string>("CeoConfig");
        public static readonly SparkActionParamKey<TileModel> DestinationTile = new SparkActionParamKey<TileModel>("DestinationTile");
        public static readonly SparkActionParamKey<UnitModel> EnemyUnit = new SparkActionParamKey<UnitModel>("EnemyUnit");
        public static readonly SparkActionParamKey<BuildingModel> SuperPowerBuilding = new SparkActionParamKey<BuildingModel>("SuperPowerBuilding");
        /// <summary>
        /// An int parameter is boxed in the object dictionary and unboxed by GetParam's cast; a
        /// missing slot throws instead of reading as 0.
        /// </summary>
        public static readonly SparkActionParamKey<int> SuperPowerSlot = new SparkActionParamKey<int>("SuperPowerSlot");
    }
}
