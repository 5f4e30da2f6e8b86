/*
 * Bomb outcome: the target tile, the tiles in range, the units that celebrate, the merged affected
 * targets, and one attack result per salvo.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class SuperPowerBombCommandResult : BaseSuperPowerCommandResult
	{
		public TileModel targetTile;
		public TileModelCollection affectedTiles;
		public List<UnitModel> unitsCelebratingOnKill = new List<UnitModel>();
		public List<AffectedTarget> affectedTargets = new List<AffectedTarget>();
		public List<AttackUnitCommandPerAttackResult> attackUnitCommandPerAttackResult = new List<AttackUnitCommandPerAttackResult>();
	}
}
