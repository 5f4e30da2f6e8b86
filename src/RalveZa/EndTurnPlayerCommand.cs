/*
 * Ends a turn. It clears both players' used units and super powers, then runs the pre-end-turn
 * hook of every command component. The current player's units go first, then the opponent's, and
 * non-null component results are collected per side. Any positive funds the current player holds
 * are then cut to one.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class EndTurnPlayerCommand : BasePlayerCommand
	{
		public EndTurnPlayerCommandResult result;
		
		public override IPlayerCommandResult Execute(MatchModel match)
		{
			result = new EndTurnPlayerCommandResult();
			
			PlayerStateModel playerState = match.state.currentPlayerState;
			PlayerStateModel opponentPlayerState = match.state.playerStates.GetOpponent(playerState);
			
			playerState.usedUnits.Clear();
			playerState.usedSuperPowers.Clear();
			
			opponentPlayerState.usedUnits.Clear();
			opponentPlayerState.usedSuperPowers.Clear();

			result.componentResultForCurrentPlayerUnits = UpdateAllUnitsComponentsOnReEndTurn(playerState);
			result.componentResultForOpponentPlayerUnits = UpdateAllUnitsComponentsOnReEndTurn(opponentPlayerState);

			// for SWF the last turn is only 1 point no matter what
			if (playerState.funds > 0)
			{
				// Any positive balance becomes exactly 1, so 7 funds become 1; zero or negative
				// funds stay as they are.
				playerState.funds = 1;
			}

			return result;
		}

		private List<ComponentResultForUnit> UpdateAllUnitsComponentsOnReEndTurn(PlayerStateModel player)
		{
			List<ComponentResultForUnit> componentResults = new List<ComponentResultForUnit>();
			
			// reset healed this turn flag for all units 
			foreach (UnitModel unit in player.units)
			{
				unit.healedThisTurn = false;
			}

			List<UnitModel> copyOfUnits = new List<UnitModel>(player.units); // this is because some command components like deploy can ADD to this list
			// Enumerating player.units directly would throw InvalidOperationException once a
			// component adds a unit; units added during this loop get no hook call in this pass.
			foreach (UnitModel unit in copyOfUnits)
			{
				foreach (ICommandComponentModel commandComponent in unit.GetCommandComponents())
				{
					// Components returning null add nothing to the list.
					ComponentResult commandComponentResult = commandComponent.OnPreEndTurn(this);
					if (commandComponentResult != null)
					{
						componentResults.Add(new ComponentResultForUnit(unit, commandComponentResult));
					}
				}
			}

			return componentResults;
		}
	}
}
