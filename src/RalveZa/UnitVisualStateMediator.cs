/*
 * Routes match signals to one unit's UnitVisualStateView and to the unit indicator service. Tile
 * selection, damage and turn end go straight to the view. Turn starts, move completion, ready
 * state and inactivity go through handlers here, which filter by team, building status, liveness
 * or unit identity. The handlers then update the ready indicator, the outline pulse or the
 * inactive look. Most handlers read view.unitModel directly, so the view's Init has to have run
 * before these signals arrive.
 */
using UnityEngine;

namespace RalveZa
{
    public class UnitVisualStateMediator : ListenerMediator
    {
         

        [Inject]
        public UnitVisualStateView view { get; set; }
        [Inject]
        public PlayerSelectedTileSignal playerSelectedTileSignal { get; set; }
        [Inject]
        public UnitDamagedSignal unitDamagedSignal { get; set; }
        [Inject]
        public PlayerTurnEndedSignal playerTurnEndedSignal { get; set; }
        [Inject]
        public PlayerControllerStartedSignal playerControllerStartedSignal { get; set; }
        [Inject]
        public LocalPlayerTurnStartedSignal localPlayerTurnStarted { get; set; }
        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }
        [Inject]
        public PlayLocalPlayerTurnStartedUnitEffectSignal playLocalPlayerTurnStartedUnitEffectSignal { get; set; }
        [Inject]
        public UnitFinishedAllMovesSignal unitFinishedAllMovesSignal { get; set; }
        [Inject]
        public SetUnitReadyStateSignal setUnitReadyStateSignal { get; set; }
        [Inject]
        public SetUnitToInactiveSignal setUnitToInactiveSignal { get; set; }
        [Inject]
        public IUnitIndicatorsService unitIndicatorsService { get; set; }
        [Inject]
        public IAuraService auraService { get; set; }
        [Inject]
        public IMatchPlayers matchPlayers { get; set; }

        protected override void RegisterListeners()
        {
            // Keeps any registrations made by the base mediator.
            base.RegisterListeners();
            RegisterListener<TileModel>(playerSelectedTileSignal, OnPlayerSelectedTile);
            // The view filters damage by uid itself, so every unit's mediator can forward every
            // damage event.
            RegisterListener<int, int>(unitDamagedSignal, view.OnUnitDamaged);
            RegisterListener<BattleFlowBlackboard>(playerControllerStartedSignal, OnPlayerTurnStarted);
            RegisterListener(localPlayerTurnStarted, OnLocalPlayerTurnStarted);
            RegisterListener<bool>(playLocalPlayerTurnStartedUnitEffectSignal, OnPlayLocalPlayerTurnStartedUnitEffect);
            RegisterListener<PlayerStateModel>(playerTurnEndedSignal, view.OnPlayerTurnEnded);
            RegisterListener<UnitModel, bool>(unitFinishedAllMovesSignal, OnUnitFinishedAllMoves);
            RegisterListener<UnitModel, bool>(setUnitReadyStateSignal, OnSetUnitReadyState);
            RegisterListener<UnitModel>(setUnitToInactiveSignal, OnSetUnitToInactive);
        }

        private void OnPlayerTurnStarted(BattleFlowBlackboard battleFlowBlackboard)
        {
            // When the enemy's controller starts, this unit's inactive look follows its exhaustion
            // state, whichever team it belongs to. For other teams, the view clears is_selected on
            // every part.
            if (battleFlowBlackboard.currentMatch.state.currentPlayerState.team == PlayerTeam.Enemy)
            {
                if (view.unitView != null && view.unitView.associatedUnit != null)
                {
                    view.unitView.SetInactiveState(view.unitView.associatedUnit.isExhausted());
                }
            }
            else
            {
                view.OnPlayerTurnStarted(battleFlowBlackboard);
            }
        }

        private void OnLocalPlayerTurnStarted()
        {
            // Dead units get no indicator or pulse.
            if (!view.unitModel.isAlive)
            {
                return;
            }

            // Enemy units get their ready indicator set to false, and all others to true. Only
            // non-building local units then play the outline pulse.
            bool isEnemy = view.unitModel.team == PlayerTeam.Enemy;

            // All units show show their ready state indicator for the local player
            unitIndicatorsService.SetUnitReadyState(view.unitModel, !isEnemy);

            if (view.unitView != null && !view.unitModel.isBuilding && !isEnemy)
            {
                // Arguments are active, not enemy, and timed: local outline color, friendly pulse
                // speed, and automatic switch-off after outlinePulseDuration.
                view.SetHighlightScale(true, false, true);
            }
        }

        private void OnPlayLocalPlayerTurnStartedUnitEffect(bool allUnits)
        {
            if (!view.unitModel.isAlive)
            {
                return;
            }
            bool isEnemy = view.unitModel.team == PlayerTeam.Enemy;

            if (view.unitView != null && !view.unitModel.isBuilding && !isEnemy)
            {
                // allUnits forces the pulse even on units that can no longer move.
                if (view.unitModel.canMove() || allUnits)
                {
                    view.SetHighlightScale(true, false, true);
                }
            }
        }

        private void OnPlayerSelectedTile(TileModel selectedTile)
        {
            view.OnPlayerSelectedTile(selectedTile);
        }

        private void ResetAllIactiveStates()
        {
        }

        private void OnSetUnitToInactive(UnitModel unitModel)
        {
            // Compared by reference, so only the view holding this exact model goes inactive.
            if (unitModel == view.unitModel)
            {
                view.unitView.SetInactiveState(true);
            }
        }

        private void OnUnitFinishedAllMoves(UnitModel unitModel, bool visualsUpdated)
        {
            // Views of enemy units and buildings ignore move completion entirely.
            if (view.unitModel.team == PlayerTeam.Enemy
                || view.unitModel.isBuilding)
            {
                return;
            }

            // An enemy finishing its moves clears this friendly unit's indicator. A friendly unit
            // finishing makes every friendly view refresh its own indicator from canMove, not just
            // the one that moved.
            if (unitModel.team == PlayerTeam.Enemy)
            {
                if(view.unitModel != null) 
                    unitIndicatorsService.SetUnitReadyState(view.unitModel, false);
            }
            else
            {
                unitIndicatorsService.SetUnitReadyState(view.unitModel, view.unitModel.canMove());
            }
        }

        private void OnSetUnitReadyState(UnitModel unitModel, bool state)
        {
            // Matched by uid rather than by reference, unlike OnSetUnitToInactive.
            if (unitModel.uid == view.unitModel.uid)
            {
                // for our local player
                unitIndicatorsService.SetUnitReadyState(view.unitModel, state);
            }
        }
    }
}
