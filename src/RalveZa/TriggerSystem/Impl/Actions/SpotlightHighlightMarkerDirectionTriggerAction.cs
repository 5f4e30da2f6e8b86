/*
 * Requests a spotlight on a marker by dispatching the signal with the caller's scale, pulsing,
 * direction and scrim settings. The hand is always used, and the arrow and glow never are. Execute
 * then keeps running, yielding once per frame, until the listener calls onComplete, so whatever
 * iterates Execute waits for the highlight to finish.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.TriggerSystem.Impl.Actions;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("SpotlightHighlightMarkerDirection", "Highlight marker with direction", "UI", "Highlight marker with direction",
    "    Highlight marker: {0} (Scale Factor: {1}, Pulsate: {2}, Direction:{3} (0=top, 1=bottom, 2=left, 3=right, Show Scrim:{4}")]
public class SpotlightHighlightMarkerDirectionTriggerAction : TriggerAction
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

    /// <summary>
    /// The description text maps the values as 0 top, 1 bottom, 2 left and 3 right.
    /// </summary>
    [TriggerParam(3, "Direction")]
    private int direction
    {
        get { return GetParamValue<int>(3); }
    }

    [TriggerParam(4, "Show Scrim")]
    private bool showScrim
    {
        get { return GetParamValue<bool>(4); }
    }
    
    [Inject]
    public SpotlightHighlightMarkerSignal spotlightHighlightMarkerSignal { get; set; }

    public override IEnumerator Execute()
    {
        // The onComplete delegate captures this local, and the listener setting it to true ends
        // the loop below. If onComplete is never invoked, the action never finishes.
        bool complete = false;
        spotlightHighlightMarkerSignal.Dispatch(new SpotlightHighlightMarkerParams {
            markerId = markerId,
            onComplete = delegate() { complete = true; },
            scaleFactor = scaleFactor,
            pulsate = pulsate,
            direction = direction,
            showScrim = showScrim,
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
