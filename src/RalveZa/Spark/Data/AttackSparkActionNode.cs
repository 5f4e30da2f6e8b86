/*
 * Builds attack candidates for the controlling player's units and turns a chosen candidate into an
 * AttackUnitPlayerCommand. The blackboard overload walks one filtered unit or every unit able to
 * attack. CreateAttackActionParams pairs each enemy on an attackable tile with each attack
 * component and a set of possible firing positions. CheckAttackPosition keeps only the positions
 * that are free, in movement range and reachable by a path. Each kept candidate stores the unit,
 * target, component and position under the keys listed in GenerateActionParamSlots.
 * GeneratePlayerCommands reads these back, widens the targets for AOE attacks, and adds a movement
 * path when the firing position is not the unit's own tile.
 */
using System.Collections.Generic;
using System.Linq;
using RalveZa.Spark;
using RalveZa.Spark.Impl;
using RalveZa.Spark.Utils;

namespace RalveZa.Spark.Data {
    [SparkActionNode( "Attack" )]
    public class AttackSparkActionNode : SparkActionNode {

        /// <summary>
        /// Used twice: FindValidPath decides whether a position is reachable while candidates are
        /// built, and FindSmartPath builds the actual route put into the command.
        /// </summary>
        [Inject]
        public ISwfPathfinder pathfinder { get; set; }

        /// <summary>
        /// Only needed to look up the single unit when a unit filter is active.
        /// </summary>
        [Inject]
        public IUnitModelFactory unitModelFactory { get; set; }

        public AttackSparkActionNode() : base() {
        }

        public override List<IPlayerCommand> GeneratePlayerCommands( SparkActionParams actionParams ) {
            var result = new List<IPlayerCommand>();
            var attackingUnit = actionParams.GetParam<UnitModel>( SparkActionParamKeys.Unit );
            var attackPosition = actionParams.GetParam<TileModel>( SparkActionParamKeys.AttackPosition );
            var attackComponent = actionParams.GetParam<AttackComponentModel>( SparkActionParamKeys.AttackComponent );
            // The match comes from the blackboard set on the node, not from the action params.
            var currentMatch = sensorData.GetData<MatchModel>( SparkSensorDataKeys.CurrentMatch );
            var targetUnit = actionParams.GetParam<UnitModel>( SparkActionParamKeys.TargetUnit );

            // defaults to just the target
            var targetUnitUids = new List<int> { targetUnit.uid };

            // gets all enemy units if it's an AOE attack
            if ( attackComponent.IsAoeAttack() ) {
                // For an AOE attack the single-target list is replaced, not extended: it becomes
                // every unit on the tiles within aoe offset of the target that is an enemy of the
                // attacker. If no enemy is found, the list can end up empty.
                var tilesInAoe = currentMatch.map.grid.GetTilesByOffset( targetUnit.currentTile.position, attackComponent.aoe ).ToList();
                targetUnitUids = tilesInAoe
                .Select( t => t.unit )
                .Where( u => u != null && u.IsEnemy( attackingUnit ) )
                .Select( u => u.uid )
                .ToList();
            }

            // The command always gets the primary target's tile uid and the component id, even
            // when an AOE attack hits several units.
            var attackCommand = CreateCommand<AttackUnitPlayerCommand>()
                .Init( targetUnitUids, targetUnit.currentTile.uid, attackComponent.id );

            // A null path means the unit attacks from where it stands, without moving.
            List<int> path = null;

            // The route is only computed when the firing position differs from the unit's current
            // tile.
            if ( !attackPosition.Equals( attackingUnit.currentTile ) ) {
                var swfPath = pathfinder.FindSmartPath( attackingUnit.currentTile, attackPosition, attackingUnit );
                path = swfPath.pathTiles.Select( tile => tile.uid ).ToList();
            }

            attackCommand.InitMovement( attackingUnit.uid, path );

            result.Add( attackCommand );
            return result;
        }

        protected override bool GenerateActionParamsCollection( List<SparkActionParams> actionParamsCollection, ISparkBlackboard sparkBlackboard ) {
            var controllingPlayer = sparkBlackboard.GetData<PlayerStateModel>( SparkBlackboardKeys.ControllingPlayer );
            var currentMatch = sparkBlackboard.GetData<MatchModel>( SparkBlackboardKeys.CurrentMatch );

            // A filter value of -1 means no filter. When a filter is set, that one unit is used
            // without the canAttack and loaded-into-unit checks below.
            if ( SparkHacks.filterUnitUid != -1 ) {
                var unit = unitModelFactory.GetModel( SparkHacks.filterUnitUid );
                CreateAttackActionParams( actionParamsCollection, unit, controllingPlayer, currentMatch );
            }
            else {
                foreach ( UnitModel unit in controllingPlayer.units ) {
                    // Units that cannot attack, or that are carried inside another unit, give no
                    // candidates.
                    if ( !unit.canAttack() || unit.isLoadedIntoUnit ) {
                        continue;
                    }
                    CreateAttackActionParams( actionParamsCollection, unit, controllingPlayer, currentMatch );
                }
            }
            return true;
        }

        void CreateAttackActionParams( List<SparkActionParams> actionParamsCollection, UnitModel unit, PlayerStateModel controllingPlayer, MatchModel currentMatch ) {
            // Only tiles that hold an enemy of the unit's owner are considered as targets.
            foreach ( var activeTile in unit.activeRange.attackableTiles ) {
                if ( activeTile.unit == null || !activeTile.unit.IsEnemy( unit.owner ) ) {
                    continue;
                }
                foreach ( var attackComponent in unit.GetAttackComponents() ) {
                    // A component that can move and act tries every tile within its range of the
                    // target as a firing position. For example, with range 2 every tile from
                    // GetTilesInRange(target, 2) is checked. Any other component only tries the
                    // unit's current tile.
                    if ( attackComponent.canMoveAndAct ) {
                        var tilesInRange = currentMatch.map.grid.GetTilesInRange( activeTile.position, attackComponent.range );

                        foreach ( TileModel attackPosition in tilesInRange ) {
                            CheckAttackPosition( unit, activeTile.unit, attackPosition, attackComponent, actionParamsCollection );
                        }
                    }
                    else {
                        CheckAttackPosition( unit, activeTile.unit, unit.currentTile, attackComponent, actionParamsCollection );
                    }
                }
            }
        }

        protected override List<ISparkActionNodeOutputSlotSetup> GenerateActionParamSlots() {
            return new List<ISparkActionNodeOutputSlotSetup>() {
                new SparkActionNodeOutputSlotSetup<UnitModel>( SparkActionParamKeys.Unit ),
                new SparkActionNodeOutputSlotSetup<UnitModel>( SparkActionParamKeys.TargetUnit ),
                new SparkActionNodeOutputSlotSetup<AttackComponentModel>( SparkActionParamKeys.AttackComponent ),
                new SparkActionNodeOutputSlotSetup<TileModel>( SparkActionParamKeys.AttackPosition )
            };
        }

        /// <summary>
        /// Each passing combination of unit, target, component and position adds its own param set,
        /// so the same tile can appear in several candidates.
        /// </summary>
        void CheckAttackPosition( UnitModel unit, UnitModel targetUnit, TileModel attackPosition, AttackComponentModel attackComponent, List<SparkActionParams> actionParamsCollection ) {
            //unit can only verify a non occupied position if its the unpu's current position
            //OR the given tile is not a building
            if ( ( attackPosition == unit.currentTile && !( unit.currentTile.terrain is BuildingModel ) ) || attackPosition.unit == null ) {
                //unit can only verify if the attack position is within it's movement range
                if ( unit.activeRange.IsLocationInMovementRange( attackPosition ) ) {

                    //We need to check if the attack position is reachable because there may be obstacles between the given move position and attack position
                    //So there may not be a valid path between unit.CurrentTile and attackPosition!
                    var path = pathfinder.FindValidPath( unit.currentTile, attackPosition, unit );
                    // When no path is found the position is unreachable, and it is dropped without
                    // a candidate.
                    if ( path != null ) {
                        var actionParams = CreateActionParam();
                        actionParams.AddActionParam( SparkActionParamKeys.Unit, unit );
                        actionParams.AddActionParam( SparkActionParamKeys.TargetUnit, targetUnit );
                        actionParams.AddActionParam( SparkActionParamKeys.AttackComponent, attackComponent );
                        actionParams.AddActionParam( SparkActionParamKeys.AttackPosition, attackPosition );
                        actionParamsCollection.Add( actionParams );
                    }
                }
            }
        }

        /// <summary>
        /// Appends the attacker's id and tile position, an arrow, then the target's id and tile
        /// position, all read from the stored params.
        /// </summary>
        public override string ToString( SparkActionParams associatedActionParams ) {
            return base.ToString( associatedActionParams ) + " " +
            associatedActionParams.GetParam<UnitModel>( SparkActionParamKeys.Unit ).id + " : " +
            associatedActionParams.GetParam<UnitModel>( SparkActionParamKeys.Unit ).currentTile.position + " -> " +
            associatedActionParams.GetParam<UnitModel>( SparkActionParamKeys.TargetUnit ).id + " : " +
            associatedActionParams.GetParam<UnitModel>( SparkActionParamKeys.TargetUnit ).currentTile.position;
        }
    }
}
