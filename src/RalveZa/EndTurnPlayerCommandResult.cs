/*
 * Component results from the end-turn hooks, kept separately for the current player's units and
 * the opponent's.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class EndTurnPlayerCommandResult : BasePlayerCommandResult
	{
		public List<ComponentResultForUnit> componentResultForCurrentPlayerUnits;
		public List<ComponentResultForUnit> componentResultForOpponentPlayerUnits;
	}
}
