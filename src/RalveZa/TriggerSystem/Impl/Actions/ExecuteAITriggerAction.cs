/*
 * Asks the Spark agent service to run the AI and ends in the same step, without waiting for any AI
 * result.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;
using RalveZa.Spark;

namespace RalveZa.TriggerSystem.Impl.Actions {
    [TriggerActionAttribute("ExecuteAI", "Execute AI", "AI",
        "Executes the AI.",
        "    Execute AI.")]
    public class ExecuteAITriggerAction : TriggerAction
    {
        [Inject] public ISparkAgentService sparkAgentService { get; set; }

		public override IEnumerator Execute() {
			sparkAgentService.ExecuteAI();

			yield break;
		}
	}
}
