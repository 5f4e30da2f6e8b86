/*
 * Trigger action that dispatches the suspend-badges signal with a bool parameter, then ends on its
 * first step.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("SuspendBadges", "Suspend badges", "UI", "Suspend badges.", "    Suspend badges: {0}.")]
    public class SuspendBadgesTriggerAction : TriggerAction
    {
        [Inject]
        public SuspendBadgesSignal suspendBadgesSignal { get; set; }

        [TriggerParam(0, "Suspend")]
        private bool suspend
        {
            get { return GetParamValue<bool>(0); }
        }

        public override IEnumerator Execute()
        {
            // The bool goes out unchanged, so one action type covers both the true and the false
            // case.
            suspendBadgesSignal.Dispatch(suspend);
            yield break;
        }
    }
}
