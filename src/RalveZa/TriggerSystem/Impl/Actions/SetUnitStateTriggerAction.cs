/*
 * Switches a unit's state machine to UnitUnselectedState when the flag is true, which makes the
 * unit selectable. When the flag is false it switches to UnitFinishedTurnState. The unit model is
 * mapped to its game object, whose UnitMediator holds the state machine.
 */
using System.Collections;
using RalveZa;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.TriggerSystem.Impl.Actions;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("SetUnitState", "Set unit selectable state", "Unit", "Changes the state of a unit to Unselected/FinishedTurn.", "    Change state of ({1}) so unit can be selectable: ({0})")]
public class SetUnitStateTriggerAction : TriggerAction
{

    /// <summary>
    /// The flag comes first and the unit second, so the description text shows the unit as {1}.
    /// </summary>
    [TriggerParam(0, "Enabled?")]
    private bool newState
    {
        get { return GetParamValue<bool>(0); }
    }

    [TriggerParam(1, "Unit")]
    private UnitModel unitModel
    {
        get { return GetParamValue<UnitModel>(1); }
    }

    [Inject]
    public IGameObjectService<UnitModel> unitGameObjectService { get; set; }

    public override IEnumerator Execute()
    {
        // The game object and its UnitMediator are used without null checks, so the unit must
        // already have a spawned view.
        GameObject unitGameObject = unitGameObjectService.GetGameObject(unitModel, false);
        UnitMediator unitMediator = unitGameObject.GetComponent<UnitMediator>();

        if (newState)
        {
            unitMediator.unitStateMachine.ChangeState<UnitUnselectedState>();
        }
        else
        {
            unitMediator.unitStateMachine.ChangeState<UnitFinishedTurnState>();
        }

        yield break;
    }
}

}
