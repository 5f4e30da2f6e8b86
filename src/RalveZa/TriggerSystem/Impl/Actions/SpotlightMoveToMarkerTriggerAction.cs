/*
 * Trigger action that moves the spotlight overlay onto a marker by dispatching a signal. It offers
 * options to size the spotlight to the marker's widget, use a custom size, or use a plain marker.
 * The action waits, polling a captured flag each frame, until the signal's handler calls
 * onComplete.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("SpotlightMoveToMarkerTriggerAction", "Move spotlight to marker", "UI", "Move spotlight to marker", "    Move spotlight to marker: {0} (Autosize: {1}, CustomSize: {2}, Plain Marker: {3}")]
    public class SpotlightMoveToMarkerTriggerAction : TriggerAction
    {
        [Inject]
        public SpotlightOverlayOnMarkerSignal spotlightOverlayOnMarkerSignal { get; set; }

        [TriggerParam(0, "Marker ID")]
        private string markerId
        {
            get { return GetParamValue<string>(0); }
        }

        [TriggerParam(1, "Auto Size to Marker UIWidget")]
        private bool sizeToMarkerWidget
        {
            get { return GetParamValue<bool>(1); }
        }

        /// <summary>
        /// The parameter label says 0 means default size. The value is passed as customSize without
        /// any check here.
        /// </summary>
        [TriggerParam(2, "Custom size (0 for default)")]
        private int size
        {
            get { return GetParamValue<int>(2); }
        }

        [TriggerParam(3, "Use Plain Marker Without Arrows")]
        private bool isPlain
        {
            get { return GetParamValue<bool>(3); }
        }

        public override IEnumerator Execute()
        {
            var complete = false;
            // Parameter names differ from the params fields: sizeToMarkerWidget becomes
            // autoSizeToMarkerWidget, size becomes customSize, and isPlain becomes usePlainMarker.
            spotlightOverlayOnMarkerSignal.Dispatch(new SpotlightMoveToMarkerParams
            {
                markerId = markerId,
                onComplete = () =>
                {
                    complete = true;
                },
                autoSizeToMarkerWidget = sizeToMarkerWidget,
                customSize = size,
                usePlainMarker = isPlain
            });
            // The action never finishes unless the handler invokes onComplete.
            while (!complete)
                yield return null;
        }
    }
}
