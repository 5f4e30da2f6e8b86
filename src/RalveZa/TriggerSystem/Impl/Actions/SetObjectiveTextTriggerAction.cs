/*
 * Sets the objective headline and description by dispatching parameters 0 and 1 on the objective
 * text signal.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    /// <summary>
    /// Execute Objective Text Trigger action.
    /// </summary>
    [TriggerAction("SetObjectiveText", "Change Objective Text", "UI", "Change Objetive Text.", "    Sets the objective title and description.")]
    public class SetObjectiveTextTriggerAction : TriggerAction
    {
        [Inject]
        public HudSetObjectiveTextSignal setObjectiveTextSignal { get; set; }

        [TriggerParam(0, "Headline")]
        private string headline {
            get { return GetParamValue<string>(0); }
        }

        [TriggerParam(1, "Text")]
        private string text {
            get { return GetParamValue<string>(1); }
        }

        public override IEnumerator Execute()
        {
            setObjectiveTextSignal.Dispatch(headline, text);
            // Yields once after the dispatch instead of ending with yield break.
            yield return null;
        }
    }
}
