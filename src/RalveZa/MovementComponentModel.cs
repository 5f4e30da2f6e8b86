/*
 * Gives a unit its movement stats and carries out its moves. AttachToUnit copies type, points and
 * charger onto the unit and derives a hash and flags from the type string. Execute moves the unit
 * along the command's path via ExecuteMovePart, adjusts remaining moves and attacks, then lets
 * every command component react through OnPostMove. The unit's tile and moves left are saved and
 * restored as state, and each tile change clears the old tile's back-reference only when it still
 * points at this unit.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Linq;
using System;

namespace RalveZa {
    public class MovementComponentStateVO : ComponentStateVO {
        /// <summary>
        /// -1 when the unit had no tile.
        /// </summary>
        public int tileUid;
        public int movesLeft;
    }

    public class MovementComponentModel : ComponentModel {

        public string movementType;
        public int movementPoints;
        public bool charger;

        public MovementComponentModel(MovementComponentVO vo) : base(vo) {
            movementType = vo.movement_type;
            movementPoints = vo.movement_points;
            charger = vo.charger;

            if (string.IsNullOrEmpty(visualId))
            {
                visualId = "default_movement_component";
            }
        }

        public override void AttachToUnit(UnitModel unit) {
            base.AttachToUnit(unit);

            unit.movePoints = this.movementPoints;
            unit.movementType = this.movementType;
            unit.charger = this.charger;

            // Key into the tiles' fastMoveCostLookup; 0 when no type is set.
            unit.movementTypeHash = this.movementType?.GetHashCode() ?? 0;

            unit.movementTypeFlag = UnitMovementType.None;
            if (unit.movementType != null)
            {
                // Flags come from substrings, so a type such as "ground_air" sets both Ground and
                // Air.
                if (unit.movementType.Contains("ground")) { unit.movementTypeFlag |= UnitMovementType.Ground; }
                if (unit.movementType.Contains("sea")) { unit.movementTypeFlag |= UnitMovementType.Sea; }
                if (unit.movementType.Contains("air")) { unit.movementTypeFlag |= UnitMovementType.Air; }
            }

            unit.resetMoves();
        }

        protected override ComponentStateVO GetState()
        {
            return new MovementComponentStateVO {
                tileUid = associatedUnit.currentTile != null ? associatedUnit.currentTile.uid : -1,
                movesLeft = associatedUnit.movesLeft,
            };
        }

        protected override void SetState(ComponentStateVO state)
        {
            var mState = (MovementComponentStateVO)state;
            // A tile uid of -1 leaves the tile untouched; moves left are restored in either case.
            if (mState.tileUid != -1)
            {
                if (associatedUnit.currentTile != null && associatedUnit.currentTile.unit == associatedUnit)
                {
                    associatedUnit.currentTile.unit = null;
                }

                TileModel tile = PlayerCommandService.Instance.currentMatch.map.grid.GetTileByUid(mState.tileUid);
                associatedUnit.currentTile = tile;
                
                // A building already on the tile keeps the tile's unit slot, though the unit still
                // records the tile as its own.
                if (tile.unit == null || !tile.unit.isBuilding) {
                    tile.unit = associatedUnit;
                }
            }
            associatedUnit.movesLeft = mState.movesLeft;
        }

        public virtual IPlayerCommandResult Execute(MatchModel match, WaitUnitPlayerCommand command, WaitUnitPlayerCommandResult result)
        {
            // The result is attached to the command before moving, so components given the command
            // in OnPostMove can read it.
            command.result = result;
            ExecuteMovePart(match, command, result);

            foreach (var commandComponent in result.unit.GetCommandComponents())
            {
                var componentResult = commandComponent.OnPostMove(command);
                if (componentResult != null)
                {
                    result.componentResults.Add(componentResult);
                }
            }

            return result;
        }

        public void ExecuteMovePart(MatchModel match, BaseMoveOrActUnitPlayerCommand command, MoveOrActCommandResult resultForUndo, bool isPreView = false) {
            var selectedUnit = command.unitModelFactory.GetModel(command.selectedUnitUid);
            // Captured before the move for undo.
            resultForUndo.initialLocation = selectedUnit.currentTile;
            // A unit starting on its owner's HQ tile counts as deploying.
            bool isDeploy = selectedUnit.owner.Hq != null && selectedUnit.owner.Hq.currentTile == selectedUnit.currentTile;

            //Handle unit position
            UpdateUnitLocation(match, selectedUnit, command, resultForUndo, isPreView);
            resultForUndo.unit = selectedUnit;
            resultForUndo.path = selectedUnit.activePath;
            resultForUndo.isDeploy = isDeploy;
            command.unitFinishedAllMovesSignal.Dispatch(selectedUnit, false);

            //Return of the player was in preview, in this case we don't need to spin up models state.
            if (isPreView)
            {
                // The location change above is already applied in preview; only the move and
                // attack bookkeeping is skipped.
                return;
            }


            //Handle unit attack/move points per unit attribute
            if (selectedUnit.strafe == false)
            {
                UnitDeployComponentModel deployComponent = selectedUnit.GetComponent<UnitDeployComponentModel>();

                //All units are exerted of all their moving capacity after an attack 
                selectedUnit.movesLeft = 0;

                //Clamp the number of attacks to 0 unless attacking
                if (command.GetType() != typeof(AttackUnitPlayerCommand) || (isDeploy && deployComponent != null && !deployComponent.canAttackOnDeploy)) 
                {
                    // Attacks are kept only for exactly an AttackUnitPlayerCommand (GetType
                    // ignores subclasses), and not on a deploy whose deploy component forbids
                    // attacking.
                    selectedUnit.attacksLeft = 0;
                }
            }
            else if (selectedUnit.movesLeft == selectedUnit.movePoints && command.GetType() == typeof(AttackUnitPlayerCommand)) 
            {
                // A strafing unit that has spent no moves yet and is attacking pays only for the
                // tiles moved. Example: 5 move points and a 4-uid path counted as 3 steps leave 2.
                int distance;
                if (isDeploy)
                {
                    // Measured from the HQ to the tile the unit now stands on, since the location
                    // was updated above.
                    distance = (selectedUnit.owner.Hq.currentTile.Distance(selectedUnit.currentTile));
                }
                else 
                {
                    distance = command.pathUids != null ? command.pathUids.Count - 1 : 0;
                }
                selectedUnit.movesLeft -= distance;

            }
            else //attacking after moving
            {
                // A strafing unit that already moved this turn has no moves left afterwards.
                selectedUnit.movesLeft = 0;
            }
        }

        //Update the current location, if there is a path use and update the position accordingly.
		private void UpdateUnitLocation(MatchModel match, UnitModel selectedUnit, BaseMoveOrActUnitPlayerCommand command,
			MoveOrActCommandResult resultForUndo, bool isPreView)
		{
            // Without path uids the unit keeps its tile and has no active path.
            if (command.pathUids == null)
            {
                selectedUnit.activePath = null;
				return;
			}

			//Generate a path
			TileModelCollection path = new TileModelCollection();
			foreach (var currUid in command.pathUids)
			{
				var currToNextTile = match.map.grid.GetTileByUid(currUid);
				path.AddTile(currToNextTile);
			}
			selectedUnit.activePath = path;

			//Update Current location
			if (selectedUnit.currentTile != null && selectedUnit.currentTile.unit == selectedUnit)
			{
				selectedUnit.currentTile.unit = null;
			}

			// The last uid in the path becomes the unit's tile; the old tile was cleared above
			// only if it still pointed at this unit.
			selectedUnit.currentTile = path.Last();
			selectedUnit.currentTile.unit = selectedUnit;
		}
    }
}
