/*
 * Declares the Spark action node registered as "Capture". It adds no candidate parameter sets and
 * returns no player commands, but still declares output slots for a unit and for the building
 * being captured.
 */
using System.Collections.Generic;
using RalveZa.Spark.Impl;

namespace RalveZa.Spark.Data {

    [SparkActionNode( "Capture" )]
    public class CaptureSparkActionNode : SparkActionNode {

        public CaptureSparkActionNode() : base() {
        }

        public override List<IPlayerCommand> GeneratePlayerCommands( SparkActionParams actionParams ) {
            return new List<IPlayerCommand>();
        }

        /// <summary>
        /// Returning true with the collection left untouched signals success with zero candidates.
        /// </summary>
        protected override bool GenerateActionParamsCollection( List<SparkActionParams> actionParamsCollection, ISparkBlackboard sparkBlackboard ) {
            return true;
        }

        /// <summary>
        /// The unit slot comes first, then the capture-target building.
        /// </summary>
        protected override List<ISparkActionNodeOutputSlotSetup> GenerateActionParamSlots() {
            return new List<ISparkActionNodeOutputSlotSetup>() {
                new SparkActionNodeOutputSlotSetup<UnitModel>( SparkActionParamKeys.Unit ),
                new SparkActionNodeOutputSlotSetup<BuildingModel>( SparkActionParamKeys.CaptureTarget )
            };
        }
    }
}
