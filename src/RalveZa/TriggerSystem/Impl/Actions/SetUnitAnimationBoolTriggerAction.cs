/*
 * Sets a named bool parameter on a unit's Animator. The injected service maps the unit model to
 * its game object, and the UnitView on that object supplies the animator. The action completes in
 * a single step.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;
using RalveZa;
using RalveZa.TriggerSystem.Impl.Actions;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("SetUnitAnimationBool", "SetUnitAnimationBool", "Unit", "Set unit animation bool value.",
        "    Set unit ({0}) animation bool ({1}) to ({2}).")]
public class SetUnitAnimationBoolTriggerAction : TriggerAction {

    [TriggerParam(0, "Unit")]
    private UnitModel unit {
        get { return GetParamValue<UnitModel>(0); }
    }
    [TriggerParam(1, "name")]
    private string boolName {
        get { return GetParamValue<string>(1); }
    }
    [TriggerParam(2, "value")]
    private bool boolValue {
        get { return GetParamValue<bool>(2); }
    }

    [Inject]
    public IGameObjectService<UnitModel> unitGameObjectService { get; set; }

    public override IEnumerator Execute()
    {
        // The lookup result and the UnitView are used without null checks, so the unit needs a
        // spawned game object that carries a UnitView.
        GameObject unitGameObject = unitGameObjectService.GetGameObject(unit, false);
        UnitView unitView = unitGameObject.GetComponent<UnitView>();

        // boolName must match a bool parameter defined in the animator controller.
        unitView.animator.SetBool(boolName, boolValue);

        yield break;
    }
}

}
