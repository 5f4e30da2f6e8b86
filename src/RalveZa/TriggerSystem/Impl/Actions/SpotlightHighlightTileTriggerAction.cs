/*
 * Trigger action that dispatches a spotlight highlight signal for a tile, with an optional scrim.
 * It stays running, polling a local flag each frame, until the handler invokes the onComplete
 * callback.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("SpotlightHighlightTileTriggerAction", "Highlight tile", "UI", "Highlight tile", "    Highlight tile: {0} Show Scrim: {1}")]
    public class SpotlightHighlightTileTriggerAction : TriggerAction
    {
        [Inject]
        public SpotlightHighlightTileSignal spotlightHighlightTileSignal { get; set; }

        [TriggerParam(0, "Tile")]
        private TileModel tile
        {
            get { return GetParamValue<TileModel>(0); }
        }

        [TriggerParam(1, "Show Scrim")]
        private bool showScrim
        {
            get { return GetParamValue<bool>(1); }
        }

        public override IEnumerator Execute()
        {
            var complete = false;
            // Direction is fixed at 0 here instead of being a parameter, unlike the verbose marker
            // highlight action.
            spotlightHighlightTileSignal.Dispatch(new SpotlightHighlightTileParams()
            {
                tile = tile,
                showScrim = showScrim,
                direction = 0,
                onComplete = delegate()
                {
                    complete = true;
                }
            });
            // Execute finishes only after onComplete has set the flag, and ends at once if that
            // happened during Dispatch.
            while (!complete)
                yield return null;
        }
    }
}
