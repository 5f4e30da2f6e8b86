/*
 * Trigger value that reports whether a tile holds a unit, returning true exactly when the tile's
 * unit reference is non-null. It is read through GetValue rather than run as a coroutine.
 */
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("TileHasUnit", "Tile has unit", "Tile", "Whether a tile has a unit.", "    whether ({0}) has unit")]
    public class TileHasUnitValueProvider : TriggerValue<bool>
    {
        [TriggerParam(0, "Tile")]
        private TileModel tile
        {
            get { return GetParamValue<TileModel>(0); }
        }

        public override bool GetValue()
        {
            return tile.unit != null;
        }
    }
}
