/*
 * Makes the same spotlight request and per-frame wait as
 * SpotlightHighlightMarkerDirectionTriggerAction, but with the direction fixed at 0 and the scrim
 * always shown. Only the marker, scale factor and pulsing come from parameters. The action ends
 * when the listener invokes onComplete.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.TriggerSystem.Impl.Actions;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("SpotlightHighlightMarkerTriggerAction", "Highlight marker", "UI", "Highlight marker",
    "    Highlight marker: {0} (Scale Factor: {1}, Pulsate: {2}")]
public class SpotlightHighlightMarkerTriggerAction : TriggerAction
{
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
    [Inject]
    public SpotlightHighlightMarkerSignal spotlightHighlightMarkerSignal { get; set; }

    public override IEnumerator Execute()
    {
        // onComplete sets this to true. Until then Execute yields null and resumes on the next
        // frame.
        bool complete = false;
        spotlightHighlightMarkerSignal.Dispatch(new SpotlightHighlightMarkerParams {
            markerId = markerId,
            onComplete = delegate() { complete = true; },
            scaleFactor = scaleFactor,
            pulsate = pulsate,
            direction = 0,
            showScrim = true,
            useHand = true,
            useArrow = false,
            showGlow = false
        });

        while(!complete)
        {
            yield return null;
        }
    }
}

}
