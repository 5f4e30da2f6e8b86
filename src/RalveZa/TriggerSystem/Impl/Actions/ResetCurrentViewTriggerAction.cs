/*
 * Dispatches the tutorial reset-view signal with no payload; whatever listens to that signal
 * performs the reset, and the action ends without waiting for it.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
    using System.Collections;
    using System.Collections.Generic;
    using RalveZa.TriggerSystem.Bridge;
    using Logger = RalveZa.Logger;
    
    [TriggerAction("TutorialResetCurrentView", "Reset current view", "UI", "Resets the current view.", "    Reset the current view.")]
    public class ResetCurrentViewTriggerAction : TriggerAction
    {
        [Inject] public TutorialResetViewSignal tutorialResetViewSignal { get; set; }
        
        public override IEnumerator Execute()
        {
            tutorialResetViewSignal.Dispatch();
            
            yield break;
        }
    }
}
