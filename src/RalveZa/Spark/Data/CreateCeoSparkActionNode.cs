/*
 * Declares the Spark action node registered as "DeployCEO", built on BaseCreateSparkActionNode. It
 * adds no candidate parameter sets and always returns an empty command list, while still declaring
 * four typed output slots.
 */
using System.Collections.Generic;
using RalveZa.Spark.Impl;

namespace RalveZa.Spark.Data {

    [SparkActionNode( "DeployCEO" )]
    public class CreateCeoSparkActionNode : BaseCreateSparkActionNode {

        public CreateCeoSparkActionNode() : base() {
        }

        /// <summary>
        /// The parameters are ignored, so even a supplied candidate produces no command.
        /// </summary>
        public override List<IPlayerCommand> GeneratePlayerCommands( SparkActionParams actionParams ) {
            return new List<IPlayerCommand>();
        }

        protected override bool GenerateActionParamsCollection( List<SparkActionParams> actionParamsCollection, ISparkBlackboard sparkBlackboard ) {
            return true;
        }

        /// <summary>
        /// The CEO config slot holds a string rather than a model object, unlike the other three
        /// slots.
        /// </summary>
        protected override List<ISparkActionNodeOutputSlotSetup> GenerateActionParamSlots() {
            return new List<ISparkActionNodeOutputSlotSetup>() {
                new SparkActionNodeOutputSlotSetup<BuildingModel>( SparkActionParamKeys.ProducingBuilding ),
                new SparkActionNodeOutputSlotSetup<string>( SparkActionParamKeys.CeoConfig ),
                new SparkActionNodeOutputSlotSetup<TileModel>( SparkActionParamKeys.DestinationTile ),
                new SparkActionNodeOutputSlotSetup<UnitModel>( SparkActionParamKeys.EnemyUnit )
            };
        }



    }

}
