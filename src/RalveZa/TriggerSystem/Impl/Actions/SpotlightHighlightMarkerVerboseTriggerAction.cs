/*
 * Trigger action that dispatches a spotlight highlight signal for a marker, with every highlight
 * option exposed as a trigger parameter. It then keeps running until the signal's handler reports
 * completion. Execute reads all nine parameters into one params object and attaches a callback
 * that sets a local flag. It then polls that flag once per frame.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("SpotlightHighlightMarkerVerbose", "Highlight marker with everything", "UI", "Highlight marker with everything", "    Highlight marker: {0} (Scale Factor: {1}, Pulsate: {2}, Direction:{3}, Show Hand:{4}, Show Arrow:{5}, Show Scrim:{6}, Show Glow:{7}, Arrow Distance:{8}")]
    public class SpotlightHighlightMarkerVerboseTriggerAction : TriggerAction
    {
        [Inject]
        public SpotlightHighlightMarkerSignal spotlightHighlightMarkerSignal { get; set; }

        [TriggerParam(0, "Marker ID")]
        private string markerId
        {
            get { return GetParamValue<string>(0); }
        }

        [TriggerParam(1, "Scale Factor")]
        private float scaleFactor
        {
            get { return GetParamValue<float>(1); }
        }

        [TriggerParam(2, "Pulsate")]
        private bool pulsate
        {
            get { return GetParamValue<bool>(2); }
        }

        /// <summary>
        /// Direction is an int handed to the signal unchanged. This action gives it no meaning of
        /// its own.
        /// </summary>
        [TriggerParam(3, "Direction")]
        private int direction
        {
            get { return GetParamValue<int>(3); }
        }

        [TriggerParam(4, "Show Hand")]
        private bool showHand
        {
            get { return GetParamValue<bool>(4); }
        }

        [TriggerParam(5, "Show Arrow")]
        private bool showArrow
        {
            get { return GetParamValue<bool>(5); }
        }

        [TriggerParam(6, "Show Scrim")]
        private bool showScrim
        {
            get { return GetParamValue<bool>(6); }
        }

        [TriggerParam(7, "Show Glow")]
        private bool showGlow
        {
            get { return GetParamValue<bool>(7); }
        }

        [TriggerParam(8, "Arrow Distance")]
        private float arrowDistance
        {
            get { return GetParamValue<float>(8); }
        }

        public override IEnumerator Execute()
        {
            var complete = false;
            // Each parameter getter is read once here, when the params object is built, so later
            // changes to the parameters do not reach this dispatch. Note the renames: showHand is
            // sent as useHand and showArrow as useArrow.
            spotlightHighlightMarkerSignal.Dispatch(new SpotlightHighlightMarkerParams
            {
                markerId = markerId,
                onComplete = () =>
                {
                    // This lambda captures the local flag. The signal's handler must invoke
                    // onComplete, or the loop below never ends.
                    complete = true;
                },
                scaleFactor = scaleFactor,
                pulsate = pulsate,
                direction = direction,
                showScrim = showScrim,
                useHand = showHand,
                useArrow = showArrow,
                showGlow = showGlow,
                arrowDistance = arrowDistance
            });
            // The loop yields one frame at a time until the callback has run. If the handler calls
            // onComplete inside Dispatch, the loop is skipped and Execute ends on its first step.
            while (!complete)
                yield return null;
        }
    }
}
