/*
 * Trigger action that dispatches the exit-match signal, tagged with the UnloadMatchTrigger reason,
 * and ends on its first step.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("UnloadCurrentMatch", "Unload current match", "Match", "Unloads current match", "    Unload current match")]
    public class UnloadCurrentMatchTriggerAction : TriggerAction
    {
        [Inject]
        public ExitMatchSignal exitMatchSignal { get; set; }

        public override IEnumerator Execute()
        {
            exitMatchSignal.Dispatch(new ExitMatchSignalParams(ExitMatchReason.UnloadMatchTrigger));
            yield break;
        }
    }
}
