/*
 * Trigger action that moves the spotlight overlay onto a tile through a signal, optionally with a
 * plain marker. It blocks, checking a captured flag once per frame, until the handler's callback
 * fires.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("SpotlightOnTileTriggerAction", "Move spotlight to tile", "UI", "Move spotlight to tile", "    Move spotlight to tile: {0} Plain Marker: {1}")]
    public class SpotlightOnTileTriggerAction : TriggerAction
    {
        [Inject]
        public SpotlightOverlayOnTileSignal spotlightOverlayOnTileSignal { get; set; }

        [TriggerParam(0, "Tile")]
        private TileModel tile
        {
            get { return GetParamValue<TileModel>(0); }
        }

        [TriggerParam(1, "Use Plain Marker Without Arrows")]
        private bool isPlain
        {
            get { return GetParamValue<bool>(1); }
        }

        public override IEnumerator Execute()
        {
            var complete = false;
            // The params are built through the constructor, in the order tile, plain flag,
            // callback, rather than through an initializer.
            spotlightOverlayOnTileSignal.Dispatch(new SpotlightMoveToTileParams(tile, isPlain, delegate()
            {
                complete = true;
            }));

            // The loop ends only once the callback has set complete.
            while (!complete)
                yield return null;
        }
    }
}
