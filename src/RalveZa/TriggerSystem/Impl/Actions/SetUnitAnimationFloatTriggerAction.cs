/*
 * Sets a named float parameter on a unit's Animator. The injected service maps the unit model to
 * its game object, and the UnitView on that object supplies the animator. The action completes in
 * a single step.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;
using RalveZa;
using RalveZa.TriggerSystem.Impl.Actions;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("SetUnitAnimationFloat", "SetUnitAnimationFloat", "Unit", "Set unit animation float value.",
        "    Unit ({0}) animation float ({1}) to ({2}).")]
public class SetUnitAnimationFloatTriggerAction : TriggerAction {

    [TriggerParam(0, "Unit")]
    private UnitModel unit {
        get { return GetParamValue<UnitModel>(0); }
    }
    [TriggerParam(1, "name")]
    private string floatName {
        get { return GetParamValue<string>(1); }
    }
    [TriggerParam(2, "value")]
    private float floatValue {
        get { return GetParamValue<float>(2); }
    }

    [Inject]
    public IGameObjectService<UnitModel> unitGameObjectService { get; set; }

    public override IEnumerator Execute()
    {
        // The lookup result and the UnitView are used without null checks, so the unit needs a
        // spawned game object that carries a UnitView.
        GameObject unitGameObject = unitGameObjectService.GetGameObject(unit, false);
        UnitView unitView = unitGameObject.GetComponent<UnitView>();

        // floatName must match a float parameter defined in the animator controller.
        unitView.animator.SetFloat(floatName, floatValue);

        yield break;
    }
}

}
