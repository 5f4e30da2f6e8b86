/*
 * Trigger action that dispatches the spotlight overlay visibility signal with a single bool
 * parameter. It ends on its first step, without waiting for the overlay.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("SpotligtSetVisibilityTriggerAction", "Hide/Show Spotlight", "UI", "Hide/Show Spotlight", "    Hide/Show Spotlight: {0}")]
    public class SpotlightSetVisibilityTriggerAction : TriggerAction
    {
        [Inject]
        public SpotlightOverlaySetVisibilitySignal spotlightOverlaySetVisibilitySignal { get; set; }

        [TriggerParam(0, "Visible")]
        private bool visible
        {
            get { return GetParamValue<bool>(0); }
        }

        public override IEnumerator Execute()
        {
            // The same action both shows and hides the spotlight, depending on the bool it sends.
            spotlightOverlaySetVisibilitySignal.Dispatch(visible);
            yield break;
        }
    }
}
