using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{

	/// <summary>
	/// Starts a turn. It resets units, runs turn-start components, removes dead units, then pays
	/// income.
	/// </summary>
	public class StartNewTurnPlayerCommand : BasePlayerCommand
	{
		[Inject]
		public IDestroyUnitHelperService destroyUnitHelperService { get; set; }

		[Inject]
		public OnNewTurnModelExtensionPoint onNewTurnModelExtensionPoint { get; set; }

		public StartNewTurnPlayerCommandResult result;

		public StartNewTurnPlayerCommand()
		{
		}

		public override IPlayerCommandResult Execute(MatchModel match)
		{
			result = new StartNewTurnPlayerCommandResult();

			PlayerStateModel playerState = match.state.currentPlayerState;
			result.playerState = playerState;

			result.initialFunds = playerState.funds;

			// Runs only on turn 0, to record how many buildings each player holds at the start.
			if (match.state.currentTurn == 0)
				InitFirstTurn(match);
			
			ResetAllUnitMovedTurnFlag(playerState, match);

			PlayerStateModel opponentPlayerState = match.state.playerStates.GetOpponent(playerState);

			// Bonus points are reset for both players, and only when the setting is on.
			if (match.settings.objectPointsResetOnNewTurn)
			{
				opponentPlayerState.objectivesBonusPoints = 0;
				playerState.objectivesBonusPoints = 0;
			}

			ResetAllUnitMovedTurnFlag(opponentPlayerState, match);

			// note the order of execution is important here, you want to always execute LOCAL PLAYER component then REMOTE PLAYER components
			result.componentResultForCurrentPlayerUnits = UpdateAllUnitsComponentsOnPostNewTurn(playerState, match);
			result.componentResultForOpponentPlayerUnits = UpdateAllUnitsComponentsOnPostNewTurn(opponentPlayerState, match);

			// Runs after the components, so units they bring to 0 hp are removed in the same turn.
			DestroyDeadUnits(match, playerState, result);
			DestroyDeadUnits(match, opponentPlayerState, result);

			GenerateIncome(playerState, match);

			result.finalFunds = playerState.funds;

			onNewTurnModelExtensionPoint.Dispatch(result);

			return result;
		}

		private void InitFirstTurn(MatchModel match)
		{
			for (int i = 0; i < match.state.playerStates.Count; ++i)
			{
				PlayerStateModel player = match.state.playerStates[i];
				player.stats.InitBuildingsOwned(player.buildings.Count);
			}
		}

		private void ResetAllUnitMovedTurnFlag(PlayerStateModel player, MatchModel match)
		{
			foreach (UnitModel unit in player.units)
			{
				unit.resetMoves();
				unit.resetAttacks();
			}
		}

		private List<ComponentResultForUnit> UpdateAllUnitsComponentsOnPostNewTurn(PlayerStateModel player, MatchModel match)
		{
			List<ComponentResultForUnit> componentResults = new List<ComponentResultForUnit>();
			
			// reset healed this turn flag for all units 
			foreach (UnitModel unit in player.units)
			{
				unit.healedThisTurn = false;

				// Stun ticks down only for units of the player who is not current. Example: 2
				// turns left becomes 1. At 0, neuromancerDeathDamage is reset to -1.
				if (unit.stunnedTurnsLeft > 0 && unit.owner != match.state.currentPlayerState)
				{
					unit.stunnedTurnsLeft = Mathf.Max(unit.stunnedTurnsLeft - 1, 0);
					if (unit.stunnedTurnsLeft < 1)
					{
						unit.neuromancerDeathDamage = -1;
					}
				}
			}

			// The copy keeps the loop valid if a component adds units. Added units miss this call.
			List<UnitModel> copyOfUnits = new List<UnitModel>(player.units);
			foreach (UnitModel unit in copyOfUnits)
			{
				foreach (ICommandComponentModel commandComponent in unit.GetCommandComponents())
				{
					ComponentResult commandComponentResult = commandComponent.OnPostNewTurn(this);
					if (commandComponentResult != null)
					{
						componentResults.Add(new ComponentResultForUnit(unit, commandComponentResult));
					}
				}
			}

			return componentResults;
		}

		private void DestroyDeadUnits(MatchModel match, PlayerStateModel playerState, StartNewTurnPlayerCommandResult result)
		{
			// The index only moves past living units. After a destroy, the same slot is checked
			// again.
			int index = 0;
			while (index < playerState.units.Count)
			{
				UnitModel unit = playerState.units[index];

				if (unit.hp <= 0)
				{
					result.unitsDestroyed.Add(destroyUnitHelperService.Execute(match.state.playerStates.GetOpponent(unit.owner), unit, result, false));
				}
				else
				{
					++index;
				}
			}
		}

		/// <summary>
		/// At most 1 fund carries over. Then turn income and building income are added, and the
		/// total is capped by fundsMax unless that is 0. Example: 4 funds, turn income 5, building
		/// income 2 and fundsMax 6 gives 1+5+2=8, capped to 6.
		/// </summary>
		private void GenerateIncome(PlayerStateModel playerState, MatchModel match)
		{
			int fundsPerTurn = 1;
			int buildingFunds = playerState.GetUnitGeneratedFundsIncome();
			int funds = Math.Min(playerState.funds, fundsPerTurn) + GetIncomeForTurn(playerState, match.state.currentTurn) + buildingFunds;

			playerState.funds = playerState.fundsMax == 0 ? funds : Math.Min(funds, playerState.fundsMax);
		}

		/// <summary>
		/// Simple helper function to get the income associated with the given turn number.
		/// the VO is just a list of ints, the index represents the turn number and
		/// the value at that index is the income amount.
		/// the list can be -1 terminated to gently infinitely recur the last iteration over and over
		/// </summary>
		/// <param name="playerState">the playerstate to get the income for</param>
		/// <param name="turnNr">current turn number</param>
		public static int GetIncomeForTurn(PlayerStateModel playerState, int turnNr)
		{
			// An empty list gives 0. A single entry is used on every turn.
			List<int> fundsIncome = playerState.fundsIncome; // each player can actually have different income VO's 

			if (fundsIncome.Count == 0)
				return 0;

			if (fundsIncome.Count == 1)  // if there is only one just return the one INCOME entry, dont care about cur turn nr etc
				return fundsIncome[0];

			// round down to an even turn and halve it, so both turns of a round share an index eg. 2,3 -> 1 | 4,5 -> 2
			turnNr = (turnNr % 2 == 1 ? turnNr - 1 : turnNr) >> 1;

			// Turns are first turned into round indexes. Example with [3,5,7,-1]: turn 2 gives
			// round 1 and income 5, while turn 6 gives round 3, which is at or past index 2, so
			// income 7 repeats.
			bool isRecurring = (fundsIncome[fundsIncome.Count - 1] == -1);

			if (isRecurring && turnNr >= (fundsIncome.Count - 2))
				return fundsIncome[fundsIncome.Count - 2];

			// Without -1 at the end, the list wraps. Example with [3,5]: turn 4 gives round 2, 2 %
			// 2 = 0, income 3.
			turnNr = turnNr % fundsIncome.Count;

			return fundsIncome[turnNr];
		}
	}
}
