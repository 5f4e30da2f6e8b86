/*
 * Trigger action that calls StopAI on the injected agent service, then ends on its first step.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.Spark;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("StopAI", "Stop AI", "AI", "Stops the AI from executing", "    Stop the AI from executing")]
    public class StopAiTriggerAction : TriggerAction
    {
        [Inject]
        public ISparkAgentService sparkAgentService { get; set; }

        public override IEnumerator Execute()
        {
            sparkAgentService.StopAI();
            yield break;
        }
    }
}
