/*
 * Unload outcome: the destination tile, the unloaded unit, and component results for the target
 * and source sides.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class UnloadUnitCommandResult : MoveOrActCommandResult
	{
		public TileModel unloadTileTarget;
		public UnitModel unloadedUnit;
		public List<ComponentResult> targetComponentResults = new List<ComponentResult>();
		public List<ComponentResult> sourceComponentResults = new List<ComponentResult>();
	}
}
