/*
 * Trigger action that spotlights a unit by sending the tile spotlight signal for the tile the unit
 * stands on. It waits frame by frame until the completion callback runs.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("SpotlightOnUnitTriggerAction", "Move spotlight to unit", "UI", "Move spotlight to unit", "    Move spotlight to unit: {0}, Plain Marker: {1}")]
    public class SpotlightOnUnitTriggerAction : TriggerAction
    {
        [Inject]
        public SpotlightOverlayOnTileSignal spotlightOverlayOnTileSignal { get; set; }

        [TriggerParam(0, "Unit")]
        private UnitModel unit
        {
            get { return GetParamValue<UnitModel>(0); }
        }

        [TriggerParam(1, "Use Plain Marker Without Arrows")]
        private bool isPlain
        {
            get { return GetParamValue<bool>(1); }
        }

        public override IEnumerator Execute()
        {
            var complete = false;
            // currentTile is read once, at dispatch. If the unit moves afterwards, the tile
            // already held by the params is not updated.
            spotlightOverlayOnTileSignal.Dispatch(new SpotlightMoveToTileParams(unit.currentTile, isPlain, delegate()
            {
                complete = true;
            }));

            while (!complete)
                yield return null;
        }
    }
}
