/*
 * Trigger action that starts a timer with the given ID and duration through the match tutorial
 * service.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("TimerStart", "Start a Timer", "Trigger", "Start a Timer.", "    Starts Timer with id {0}")]
    public class TimerStartTriggerAction : TriggerAction
    {
        [Inject]
        public IMatchTutorialService matchTutorialService { get;set; }

        [TriggerParam(0, "Timer ID")]
        string id
        {
            get { return GetParamValue<string>(0); }
        }

        [TriggerParam(1, "Duration")]
        float duration
        {
            get { return GetParamValue<float>(1); }
        }

        public override IEnumerator Execute()
        {
            // The ID is what TimerDelete later uses to remove this timer. After the call, the
            // action yields once, so it finishes one frame later than actions that end with yield
            // break.
            matchTutorialService.StartTimer(id, duration);
            yield return null;
        }
    }
}
