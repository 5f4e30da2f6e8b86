/*
 * Trigger action that logs, then waits on a nested coroutine from the tap-screen service, and logs
 * again once that coroutine ends.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("WaitScreenTapAction", "WaitScreenTap", "General", "Waits for screen tap", "    Wait for screen tap")]
    public class WaitScreenTapAction : TriggerAction
    {
        [Inject]
        public IInputService inputService { get; set; }

        [Inject]
        public ITapScreenService tapScreenService { get; set; }

        public override IEnumerator Execute()
        {
            Logger.Debug("About to wait for screen tap");
            // Yielding the Coroutine returned by StartCoroutine suspends this action until the tap
            // wait finishes. The second log line marks that point.
            yield return this.StartCoroutine( tapScreenService.WaitForScreenToBeTapped());
            Logger.Debug("Done waiting for screen tap");
        }
    }
}
