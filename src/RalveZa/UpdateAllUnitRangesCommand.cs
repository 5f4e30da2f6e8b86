/*
 * Recomputes the active movement range of every unit the injected player state owns.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
    public class UpdateAllUnitRangesCommand : Command
    {
        [Inject] public PlayerStateModel paramPlayerState { get; set; }
        [Inject] public ISwfUnitRangeGenerator unitRangeGenerator { get; set; }

        public override void Execute ()
        {
            foreach (UnitModel unit in paramPlayerState.units)
            {
                // Buildings and units without a current tile keep their existing range.
                if(unit.isBuilding) continue;
                if(unit.currentTile == null) continue;

                // Starts the search from the unit's own tile.
                unit.activeRange = this.unitRangeGenerator.GetRangePaths (unit, unit.currentTile, null, 0, null, -1);
            }
        }
    }
}
