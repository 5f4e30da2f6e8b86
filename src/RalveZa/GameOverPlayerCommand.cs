/*
 * Ends the match for a named winner. It marks every objective of the opponent as failed and writes
 * the winner id, surrender flag and reason onto the match state. It writes the winner id and
 * surrender flag onto the match itself too. The result lists as celebrants the winner's living
 * units that are not loaded into another unit.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
	public class GameOverPlayerCommand : BasePlayerCommand
	{
		public GameOverPlayerCommand()
		{
		}

		public string winnerId { get; private set; }
		public bool isSurrender { get; private set; }
		public GameOverReason reason { get; private set; }

		public GameOverPlayerCommand Init(string winner, GameOverReason gameOverReason)
		{
			winnerId = winner;
			// Surrender is derived from the reason, so isSurrender is true only for
			// GameOverReason.Surrender.
			isSurrender = gameOverReason == GameOverReason.Surrender;
			reason = gameOverReason;
			
			return this;
		}

		public override IPlayerCommandResult Execute(MatchModel match)
		{
			PlayerStateModel winner = match.state.playerStates.GetPlayerState(winnerId);
			PlayerStateModel opponentPlayer = match.state.playerStates.GetOpponent(winner);

			List<ObjectiveStateModel> opponentObjectivesStates = opponentPlayer.objectiveStates;
			foreach (ObjectiveStateModel objectiveState in opponentObjectivesStates)
			{
				objectiveState.state = ObjectiveState.Failed;
			}

			match.state.winnerId = winner.id;
			match.state.isSurrender = isSurrender;
			match.state.gameOverReason = reason;
			match.winnerId = winner.id;
			match.isSurrender = isSurrender;

			return new GameOverCommandResult() { unitsCelebrating = winner.GetAliveUnits().Where(u => !u.isLoadedIntoUnit).ToList() };
		}
	}
}
