/*
 * Records a unit creation: the unit, its tile and facing tile, the affected player's war funds
 * before and after, deployment flags and component results. It always reports that its visuals
 * disable input.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class CreateUnitCommandResult : BasePlayerCommandResult
	{
		public UnitModel unitCreated;
		public TileModel locationCreated;
		public PlayerStateModel affectedPlayerState;
		public int warFundsInitialValue;
		public int warFundsFinalValue;
		public bool isNewlyDeploying;
		public bool createAsInvisible;
		public bool deployedFromTrigger;
		public TileModel facingTile;
		public List<ComponentResult> componentResults = new List<ComponentResult>();

		public override bool visualsDisableInput
		{
			get { return true; }
		}
	}
}
