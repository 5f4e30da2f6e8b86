/*
 * Sets or clears the VIP flag on a unit model, then updates the VIP indicator on the unit's view.
 * The model is changed first, so it keeps the new flag even when the game object or UnitView is
 * missing and the method stops with a warning.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.TriggerSystem.Impl.Actions;
using UnityEngine;
using RalveZa;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("SetVipUnit", "Set VIP unit", "Unit", "Sets the VIP flag on a unit.",
        "    Set VIP flag on ({0}) to ({1}).")]
public class SetVipUnitTriggerAction : TriggerAction {

    [TriggerParam(0, "Unit")]
    private UnitModel unit {
        get { return GetParamValue<UnitModel>(0); }
    }

    [TriggerParam(1, "VIP flag")]
    private bool vip {
        get { return GetParamValue<bool>(1); }
    }

    [Inject]
    public IGameObjectService<UnitModel> unitGameObjectService { get; set; }
    [Inject]
    public IMatchPlayers matchPlayers { get; set; }

    public override IEnumerator Execute() {
        UnitModel unitModel = unit;
        unitModel.isVip = vip;
        GameObject unitGameObject = unitGameObjectService.GetGameObject(unitModel, false);
        if (unitGameObject == null) {
            Logger.Warn("Could not find unit game object of " + unit);
            yield break;
        }

        UnitView unitView = unitGameObject.GetComponent<UnitView>();
        if (unitView == null) {
            Logger.Warn("Could not find unit view of " + unit);
            yield break;
        }

        // The second argument tells the indicator whether the unit belongs to the local player.
        unitView.unitIndicator.UpdateVipIndicator(unitModel.isVip, unitModel.owner == matchPlayers.localPlayer);
    }
}

}
