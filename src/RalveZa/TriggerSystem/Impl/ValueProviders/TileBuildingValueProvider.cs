using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// Value provider: the building on a tile, null when its terrain is not a building.
    /// </summary>
    [TriggerAction("TileBuilding", "Building on tile", "Building", "The building on a tile.", "    building on ({0})")]
    public class TileBuildingValueProvider : TriggerValue<BuildingModel>
    {
        [TriggerParam(0, "Tile")]
        private TileModel tile
        {
            get { return GetParamValue<TileModel>(0); }
        }

        public override BuildingModel GetValue()
        {
            return tile.terrain as BuildingModel;
        }
    }
}
