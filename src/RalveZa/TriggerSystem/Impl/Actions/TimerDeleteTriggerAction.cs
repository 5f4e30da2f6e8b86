/*
 * Trigger action that asks the match tutorial service to delete the timer with the given ID.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("TimerDelete", "Delete a Timer", "Trigger", "Delete a Timer.", "    Deletes Timer with id {0}")]
    public class TimerDeleteTriggerAction : TriggerAction
    {
        [Inject]
        public IMatchTutorialService matchTutorialService { get;set; }

        [TriggerParam(0, "Timer ID")]
        string id
        {
            get { return GetParamValue<string>(0); }
        }

        public override IEnumerator Execute()
        {
            matchTutorialService.DeleteTimer(id);
            // Yielding null instead of yield break makes the action finish one frame after the
            // delete call.
            yield return null;
        }
    }
}
