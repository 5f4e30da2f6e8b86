/*
 * Trigger action that dispatches the ready-to-start-new-turn signal and ends on its first step. It
 * does not wait for the turn to begin.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("StartPlayerController", "Start new turn", "Match", "Start new turn.", "    Start new turn.")]
    public class StartPlayerControllerTriggerAction : TriggerAction
    {
        [Inject]
        public ReadyToStartNewTurnSignal readyToStartNewTurnSignal { get; set; }

        public override IEnumerator Execute()
        {
            readyToStartNewTurnSignal.Dispatch();
            yield break;
        }
    }
}
