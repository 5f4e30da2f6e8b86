/*
 * Marks a tile for the player. It sends the tile and a localization key on the arrow signal, then
 * sets or hides a highlight at the tile's grid position depending on the int tile type in
 * parameter 2.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("SetTileHighlight", "Set Highlight on Tile", "Tile", "Shows a highlight on tile.", "    Waits for the player to tap ({0}).")]
    public class SetTileHighlightTriggerAction : TriggerAction
    {
        [Inject]
        public ShowArrowOnTileSignal showArrowOnTileSignal { get; set; }

        [Inject(NamedInjection.TILE_HIGHLIGHTS_VIEW)]
        public TileHighlightsView tileHighlightsView { get; set; }

        [TriggerParam(0, "Tile")]
        private TileModel tile
        {
            get { return GetParamValue<TileModel>(0); }
        }
        [TriggerParam(1, "Localization Key")]
        private string locKey
        {
            get { return GetParamValue<string>(1); }
        }
        [TriggerParam(2, "Tile Type (0-clear, 1-white reticle, 2-red reticle, 3 - no highlight, just text)")]
        private int tileType
        {
            get { return GetParamValue<int>(2); }
        }
        
        public override IEnumerator Execute()
        {
            showArrowOnTileSignal.Dispatch(tile, locKey);

            // The tile's x and y form the Point2 used as both arguments when setting the
            // highlight.
            Point2 pos = new Point2(tile.position.x, tile.position.y);
            // For type 0, the arrow signal is dispatched a second time with null tile and key
            // after the first dispatch, and the highlight at this position is hidden.
            if (tileType == 0)
            {
                showArrowOnTileSignal.Dispatch(null, null);
                tileHighlightsView.HideHighlight(pos);
            }
            else
            {
                // Type 3 leaves the highlight unchanged. Type 1 gives HighlightTutorial, and any
                // other value, such as 2 or 5, gives HighlightAttack.
                if (tileType != 3)
                {
                    TileHighlightType type = tileType == 1 ? TileHighlightType.HighlightTutorial : TileHighlightType.HighlightAttack;
                    tileHighlightsView.SetHighlight(type, pos, pos);
                }
            }

            yield return null;
        }
    }
}
