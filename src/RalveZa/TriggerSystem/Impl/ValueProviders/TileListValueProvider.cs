using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// Value provider: the current match's tiles at a list of coordinates, x and y of each in turn
    /// ([x0, y0, x1, y1, ...]), in that order.
    /// </summary>
    [TriggerAction("TileList", "Tile list", "Tile", "The tiles at a list of x, y coordinates.", "    tiles at ({0})")]
    public class TileListValueProvider : TriggerValue<List<TileModel>>
    {
        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [TriggerParam(0, "Coordinates")]
        private List<int> coordinates
        {
            get { return GetParamValue<List<int>>(0); }
        }

        public override List<TileModel> GetValue()
        {
            List<int> xy = coordinates;
            List<TileModel> tiles = new List<TileModel>();
            for (int i = 0; i + 1 < xy.Count; i += 2)
            {
                tiles.Add(currentMatchService.currentMatch.map.grid.GetTileAt(xy[i], xy[i + 1]));
            }
            return tiles;
        }
    }
}
