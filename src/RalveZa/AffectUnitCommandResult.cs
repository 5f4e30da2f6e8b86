/*
 * Move-or-act result recording the target tile, the affected tiles and the targets affected.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class AffectUnitCommandResult : MoveOrActCommandResult
	{
		public TileModel targetTile;
		public List<TileModel> affectedTiles;
		public List<BaseAffectedTarget> affectedTargets = new List<BaseAffectedTarget>();
	}
}
