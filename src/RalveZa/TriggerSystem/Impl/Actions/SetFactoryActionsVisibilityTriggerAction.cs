/*
 * Shows or hides the factory actions by forwarding three booleans to the factory action visibility
 * signal; the action does not wait for any animation to finish.
 */
namespace RalveZa.TriggerSystem.Impl.Actions
{
using System.Collections;
using System.Collections.Generic;
using RalveZa.TriggerSystem.Bridge;
using Logger = RalveZa.Logger;

[TriggerAction("SetFactoryActionsVisible", "Set factory actions visibility", "UI", "Sets the visibility of factory actions.", "    Set factory actions visibility state to: ({0}), Animate: ({1}).")]
public class SetFactoryActionsVisibilityTriggerAction : TriggerAction {
    [TriggerParam(0, "Visible")]			private bool visible { get { return GetParamValue<bool>(0); } }
    [TriggerParam(1, "Animated")]			private bool animated { get { return GetParamValue<bool>(1); } }
    [TriggerParam(2, "toggleLock")]			private bool toggleLock { get { return GetParamValue<bool>(2); } }
    
    [Inject] public SetFactoryActionVisibilitySignal setFactoryActionVisibilitySignal { get; set; }
    
    public override IEnumerator Execute() {
        // The arguments go in parameter order: visibility, whether to animate, and the toggleLock
        // flag, which the signal's listeners interpret.
        setFactoryActionVisibilitySignal.Dispatch(visible, animated, toggleLock);

        yield break;
    }
}
}
