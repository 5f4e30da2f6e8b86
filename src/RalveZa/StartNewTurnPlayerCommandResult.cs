/*
 * Holds what starting a new turn produced: destroyed units, the player's state, funds before and
 * after, component results for both players' units, and effect changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	public class StartNewTurnPlayerCommandResult : BasePlayerCommandResult
	{
		public List<DestroyUnitPlayerHelperCommandResult> unitsDestroyed = new List<DestroyUnitPlayerHelperCommandResult>();
		public PlayerStateModel playerState;
		public int initialFunds;
		public int finalFunds;
		public List<ComponentResultForUnit> componentResultForCurrentPlayerUnits;
		public List<ComponentResultForUnit> componentResultForOpponentPlayerUnits;

		public List<BaseAffectedTarget> effectChanges = new List<BaseAffectedTarget>();
	}
}
