/*
 * Turns a super power owned by the controlling player's first HQ into a candidate action, and
 * later into a player command. The blackboard overload scans that building's TSuperPowerComponent
 * components and hands the first one that is in the player's deck and affordable to the per-power
 * overload. The per-power overload stores the building, the super power and a slot in one param
 * set. GeneratePlayerCommands reads those values back under the same keys, creates a
 * TSuperPowerPlayerCommand, sets the building uid and power id on it, and then gives subclasses a
 * hook to fill in the rest.
 */
using System.Collections.Generic;
using RalveZa.Spark;
using RalveZa.Spark.Data;
using RalveZa.Spark.Impl;

namespace RalveZa {
    public abstract class BaseSuperPowerSparkActionNode<TSuperPowerComponent, TSuperPowerPlayerCommand> : SparkActionNode
        where TSuperPowerComponent : BaseSuperPowerComponentModel
        where TSuperPowerPlayerCommand : BaseSuperPowerPlayerCommand, new() {

        /// <summary>
        /// The same key is used to write the super power into the params and to read it back, so
        /// every call must return the same key.
        /// </summary>
        protected abstract SparkActionParamKey<TSuperPowerComponent> GetSuperPowerParamKey();

        protected BaseSuperPowerSparkActionNode() {
        }

        public override List<IPlayerCommand> GeneratePlayerCommands( SparkActionParams actionParams ) {
            var superPowerBuilding = actionParams.GetParam<BuildingModel>( SparkActionParamKeys.SuperPowerBuilding );
            var superPower = actionParams.GetParam( GetSuperPowerParamKey() );
            var superPowerSlot = actionParams.GetParam<int>( SparkActionParamKeys.SuperPowerSlot );

            var superPowerCommand = CreateCommand<TSuperPowerPlayerCommand>();
            superPowerCommand.InitSuperPower( superPowerBuilding.uid, superPower.id );
            // This runs after InitSuperPower, so an override sees the building uid and power id
            // already set on the command.
            InitSuperPowerCommand( superPowerCommand, superPower, actionParams );
            return new List<IPlayerCommand>() { superPowerCommand };
        }

        protected override bool GenerateActionParamsCollection( List<SparkActionParams> actionParamsCollection, ISparkBlackboard sparkBlackboard ) {
            var controllingPlayer = sparkBlackboard.GetData<PlayerStateModel>( SparkBlackboardKeys.ControllingPlayer );
            // A player with no HQ gets no candidates, yet the method still returns true.
            if ( !controllingPlayer.HasHq ) {
                return true;
            }
            // Only the first HQ is considered, even when the player has more than one.
            var _building = controllingPlayer.GetHqs()[0];

            // skip if the user hasn't bought this super power or doesn't have enough points
            var buildingComponents = _building.associatedUnitBuilding.GetComponents<TSuperPowerComponent>();
            // The search stops at the first match. For example, with A not in the deck and B in
            // the deck costing 3 while the player has 5 points, only B becomes a candidate.
            foreach ( var superPower in buildingComponents ) {
                if ( controllingPlayer.matchSettings.unitDeck.supers.Contains( superPower.id ) && controllingPlayer.objectivesBonusPoints >= superPower.costPoints ) {
                    return GenerateActionParamsCollection( _building, superPower, actionParamsCollection, sparkBlackboard );
                }
            }
            return true;
        }

        /// <summary>
        /// Default candidate targets slot 0 and carries only the building and super power; subclasses override to
        /// add targets.
        /// </summary>
        protected virtual bool GenerateActionParamsCollection( BuildingModel buildingModel, TSuperPowerComponent superPowerComponent, List<SparkActionParams> actionParamsCollection, ISparkBlackboard sparkBlackboard ) {
            var actionParams = CreateActionParam();
            actionParams.AddActionParam( SparkActionParamKeys.SuperPowerBuilding, buildingModel );
            actionParams.AddActionParam( GetSuperPowerParamKey(), superPowerComponent );
            actionParams.AddActionParam( SparkActionParamKeys.SuperPowerSlot, 0 );
            actionParamsCollection.Add( actionParams );
            return true;
        }

        /// <summary>
        /// Only the building is exposed as an output slot, even though the super power and slot are
        /// also stored in the params.
        /// </summary>
        protected override List<ISparkActionNodeOutputSlotSetup> GenerateActionParamSlots() {
            return new List<ISparkActionNodeOutputSlotSetup>() {
                new SparkActionNodeOutputSlotSetup<BuildingModel>( SparkActionParamKeys.SuperPowerBuilding )
            };
        }

        /// <summary>
        /// Empty by default; subclasses override it to copy power-specific params onto the command.
        /// </summary>
        protected virtual void InitSuperPowerCommand( TSuperPowerPlayerCommand superPowerCommand, TSuperPowerComponent superPowerComponent, SparkActionParams actionParams ) {
        }
    }
}
