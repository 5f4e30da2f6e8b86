/*
 * Fires a named trigger parameter on a unit's Animator. The unit model is mapped to its game
 * object, and that object's UnitView supplies the animator. The action completes in a single step.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;
using RalveZa;
using RalveZa.TriggerSystem.Impl.Actions;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("SetUnitAnimationTrigger", "SetUnitAnimationTrigger", "Unit", "Set unit animation trigger.",
        "    Set unit ({0}) animation trigger ({1}).")]
public class SetUnitAnimationTriggerTriggerAction : TriggerAction {

    [TriggerParam(0, "Unit")]
    private UnitModel unit {
        get { return GetParamValue<UnitModel>(0); }
    }
    [TriggerParam(1, "name")]
    private string triggerName {
        get { return GetParamValue<string>(1); }
    }

    [Inject]
    public IGameObjectService<UnitModel> unitGameObjectService { get; set; }

    public override IEnumerator Execute()
    {
        // The game object and its UnitView are used without null checks, so the unit must already
        // have a view.
        GameObject unitGameObject = unitGameObjectService.GetGameObject(unit, false);
        UnitView unitView = unitGameObject.GetComponent<UnitView>();

        // The trigger stays set until a transition in the animator consumes it.
        unitView.animator.SetTrigger(triggerName);

        yield break;
    }
}

}
