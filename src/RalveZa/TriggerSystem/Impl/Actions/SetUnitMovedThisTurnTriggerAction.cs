/*
 * Marks a unit as done or fresh for the turn by rewriting its move and attack budgets. Only when
 * the unit belongs to the player whose turn it is does it also do three more things: refresh the
 * ready indicator, force the state machine back to unselected, and update the inactive look. Units
 * of other players get only the model change.
 */
using System.Collections;
using RalveZa;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.TriggerSystem.Impl.Actions;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("SetUnitMovedThisTurn", "Set unit's MovesLeft", "Unit", "Set's the unit's MovesLeft state.",
        "    Set ({0}) MovesLeft to ({1}).")]
public class SetUnitMovedThisTurnTriggerAction : TriggerAction {

    [TriggerParam(0, "Unit")]
    private UnitModel unit {
        get { return GetParamValue<UnitModel>(0); }
    }
    [TriggerParam(1, "MovesLeft")]
    private bool movedThisTurn {
        get { return GetParamValue<bool>(1); }
    }

    [Inject]
    public IGameObjectService<UnitModel> unitGameObjectService { get; set; }
    [Inject]
    public ICurrentMatchService currentMatchService { get; set; }
    [Inject]
    public IUnitIndicatorsService unitIndicatorsService { get; set; }
    [Inject]
    public SetUnitToInactiveSignal setUnitToInactiveSignal { get; set; }

    public override IEnumerator Execute() {
        // True zeroes both budgets. False restores them; for example, movePoints 3 gives movesLeft
        // 3 and attacksLeft 1.
        unit.movesLeft = movedThisTurn ? 0 : unit.movePoints;
        unit.attacksLeft = movedThisTurn ? 0 : 1;


        PlayerStateModel ownerPlayerState = currentMatchService.currentMatch.state.currentPlayerState;
        if (unit.owner == ownerPlayerState)
        {
            // canMove is read after the budgets are rewritten, so the indicator and the view below
            // reflect the new values.
            unitIndicatorsService.SetUnitReadyState(unit, unit.canMove());

            GameObject unitGameObject = unitGameObjectService.GetGameObject(unit, false);
            UnitMediator unitMediator = unitGameObject.GetComponent<UnitMediator>();

            // The state change happens only when the unit isn't already unselected, and it is
            // logged as a warning.
            if (!unitMediator.unitStateMachine.currentState.Equals<UnitUnselectedState>()) {
                Logger.Warn("Forcing unit to unselected state");
                unitMediator.unitStateMachine.ChangeState<UnitUnselectedState>();
            }

            unitMediator.view.SetInactiveState(unit.canMove());
        }

		yield break;
    }
}

}
