/*
 * Shows or hides the point messages for destroyed units. It does this by dispatching the
 * visibility flag on an injected signal, and whatever listens to that signal applies it. The
 * action returns at once.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.TriggerSystem.Impl.Actions;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("SetUnitDestroyedPointCelebrationOnOff", "Set whether points messages show up", "UI", "Shows/hides unit destruction point messages",
    "    Set the visibility of unit destruction point messages: ({0})")]
public class SetUnitDestroyedPointCelebrationOnOffTriggerAction : TriggerAction
{
    [TriggerParam(0, "Visibility state")]
    private bool visibilityState
    {
        get { return GetParamValue<bool>(0); }
    }

    [Inject]
    public SetUnitDestroyedCelebrationOnOffSignal setUnitDestroyedCelebrationOnOffSignal { get; set; }

    public override IEnumerator Execute()
    {
        setUnitDestroyedCelebrationOnOffSignal.Dispatch(visibilityState);
        yield break;
    }
}

}
