/*
 * Trigger action with no parameters that dispatches the hand warm-up signal and ends at once,
 * without waiting for any loading to finish.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("SpotlightWarmupHands", "Pre-load hand sprites", "UI", "Pre-load hand sprites", "    Pre-load finger pointer hands off-screen to avoid flicker.")]
    public class SpotlightWarmupHandsTriggerAction : TriggerAction
    {
        [Inject]
        public SpotlightWarmUpHandsSignal spotlightWarmUpHandsSignal { get; set; }

        public override IEnumerator Execute()
        {
            spotlightWarmUpHandsSignal.Dispatch();
            yield break;
        }
    }
}
