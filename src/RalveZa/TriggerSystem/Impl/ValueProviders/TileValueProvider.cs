/*
 * Fetches one tile from the current match's grid using integer slots 0 and 1. Both slots are read
 * again on every GetValue, so the tile comes from whichever match is current at that call.
 */
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// Value provider: the current match's tile at the given coordinates.
    /// </summary>
    [TriggerAction("Tile", "Tile", "Tile", "The tile at x, y of the current match.", "    tile at ({0}, {1})")]
    public class TileValueProvider : TriggerValue<TileModel>
    {
        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [TriggerParam(0, "X")]
        private int x
        {
            // A float constant such as 3.0 is converted to 3 through Convert.ChangeType, and a
            // null slot gives 0.
            get { return GetParamValue<int>(0); }
        }

        [TriggerParam(1, "Y")]
        private int y
        {
            get { return GetParamValue<int>(1); }
        }

        public override TileModel GetValue()
        {
            return currentMatchService.currentMatch.map.grid.GetTileAt(x, y);
        }
    }
}
