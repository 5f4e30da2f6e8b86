/*
 * Wraps the list of tiles in slot 0, such as the output of a TileList provider, in a new
 * TileModelCollection on every GetValue.
 */
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// Value provider: a list of tiles as a tile collection.
    /// </summary>
    [TriggerAction("TileCollection", "Tile collection", "Tile", "A collection of the given tiles.", "    collection of ({0})")]
    public class TileCollectionValueProvider : TriggerValue<TileModelCollection>
    {
        [TriggerParam(0, "Tiles")]
        private List<TileModel> tiles
        {
            get { return GetParamValue<List<TileModel>>(0); }
        }

        public override TileModelCollection GetValue()
        {
            // A null slot gives a null list, and that null is passed to the constructor unchanged.
            return new TileModelCollection(tiles);
        }
    }
}
