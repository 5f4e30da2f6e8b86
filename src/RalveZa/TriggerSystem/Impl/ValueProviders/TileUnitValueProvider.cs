using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// Value provider: the unit standing on a tile, null when there is none.
    /// </summary>
    [TriggerAction("TileUnit", "Unit on tile", "Unit", "The unit on a tile.", "    unit on ({0})")]
    public class TileUnitValueProvider : TriggerValue<UnitModel>
    {
        [TriggerParam(0, "Tile")]
        private TileModel tile
        {
            get { return GetParamValue<TileModel>(0); }
        }

        public override UnitModel GetValue()
        {
            return tile.unit;
        }
    }
}
