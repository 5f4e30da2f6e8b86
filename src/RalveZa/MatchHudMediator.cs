/*
 * Mediates the match HUD view. It listens to HUD visibility, replay, tap-arrow, damage preview,
 * turn and match timer signals, and turns each into view calls or further signals. One visibility
 * signal fans out to several receivers, because visibility is split across the view, the brick,
 * the info bar and player controls. Match timer events are passed on to the brick, with countdown
 * settings read from the current mission. Once config is ready, it registers the view's dialog
 * container with the message service under a fixed name.
 */
using System;
using System.Linq;
using RalveZa;
using RalveZa.TriggerSystem.Impl;
using UnityEngine;

namespace RalveZa
{
    public class MatchHudMediator : ListenerMediator
    {
        [Inject] public MatchHudView view { get; set; }

        [Inject] public SetHudVisibleStateSignal setHudVisibleStateSignal { get; set; }

        [Inject] public SetHudVisibilityStateSignal setHudVisibilityStateSignal { get; set; }

        [Inject] public IMatchPlayers matchPlayers { get; set; }

        [Inject] public StartNewTurnSequenceCompleteSignal startNewTurnSequenceCompleteSignal { get; set; }

        [Inject] public SetPlayerControlsSuspendedSignal setPlayerControlsSuspendedSignal { get; set; }

        [Inject] public BrickSetVisibilitySignal brickSetVisibilitySignal { get; set; }

        [Inject] public SetInfoBarVisibilitySignal setInfoBarVisibilitySignal { get; set; }

        [Inject] public SetCinematicModeSignal setCinematicModeSignal { get; set; }

        [Inject] public ShowArrowOnUnitSignal showArrowOnUnitSignal { get; set; }
        [Inject] public ShowArrowOnTileSignal showArrowOnTileSignal { get; set; }

        [Inject] public INavigationService navigationService { get; set; }

        [Inject] public IMessageService messageService { get; set; }

        [Inject] public FactoryButtonSelectedSignal factoryButtonSelectedSignal { get; set; }

        [Inject] public ShowUnitDamageExchangeSignal showUnitDamageExchangeSignal { get; set; }

        [Inject] public HideUnitDamageExchangeSignal hideUnitDamageExchangeSignal { get; set; }

        [Inject] public ICurrentMatchService currentMatchService { get; set; }

        [Inject] public IPlayerCommandService playerCommandService { get; set; }

        [Inject] public SetDamageExchangeSignal damagePreviewPanelSignal { get; set; }

        [Inject] public HideFactoryActionsSignal hideFactoryActionsSignal { get; set; }

        [Inject] public HudSetBrickExitAnimation hudSetBrickExitAnimation { get; set; }

        [Inject] public HudTogglePointsPreviewSignal toggleHudPointsPreviewSignal { get; set; }

        [Inject] public MatchTimerStarted matchTimerStartedSignal { get; set; }

        [Inject] public MatchTimerStopped matchTimerStoppedSignal { get; set; }

        [Inject] public MatchTimerUpdated matchTimerUpdatedSignal { get; set; }

        [Inject] public BrickMatchTimerStartedSignal brickMatchTimerStartedSignal { get; set; }

        [Inject] public BrickMatchTimerUpdatedSignal brickMatchTimerUpdatedSignal { get; set; }

        [Inject] public BrickMatchTimerEndedSignal brickMatchTimerEndedSignal { get; set; }

        [Inject] public IMatchCameraService matchCameraService { get; set; }

        [Inject] public IMissionDataProvider missionData { get; set; }

        [Inject] public IStateMachine<BattleFlowBlackboard> battleFlowStateMachine { get; set; }

        public MatchHudMediator()
        {
        }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener<bool>(setHudVisibleStateSignal, SetHudVisibleState);
            RegisterListener<MatchHudVisibilityState>(setHudVisibilityStateSignal, SetHudVisibilityState);
            RegisterListener<bool>(setCinematicModeSignal, OnSetCinematicMode);
            RegisterListener<UnitModel, String>(showArrowOnUnitSignal, OnTapUnit);
            RegisterListener<TileModel, String>(showArrowOnTileSignal, OnTapTile);
            RegisterListener<SetDamageExchangeSignalParams>(damagePreviewPanelSignal, OnDamagePreviewPanel);
            // The brick exit animation goes straight to the players container view, with no
            // handler in this mediator.
            RegisterListener<BrickAnimID>(hudSetBrickExitAnimation, view.playersContainerView.SetBrickExitAnimation);
            RegisterListener(startNewTurnSequenceCompleteSignal, OnNewTurn);
            RegisterListener<float>(matchTimerStartedSignal, OnMatchTimerStarted);
            RegisterListener(matchTimerStoppedSignal, OnMatchTimerStopped);
            RegisterListener<float>(matchTimerUpdatedSignal, OnMatchTimerUpdated);
        }

        protected override void OnConfigReady()
        {
            base.OnConfigReady();

            // Dialogs sent to this container name are placed in the view's container.
            messageService.AddDialogContainer("MATCH_DIALOG_CONTAINER", view.messageDialogContainer);
        }

        /// <summary>
        /// Turning cinematic mode on switches the view to its replay state; turning it off switches
        /// the view back.
        /// </summary>
        private void OnSetCinematicMode(bool newState)
        {
            if (newState)
            {
                PrepareForReplay();
            }
            else
            {
                ResetHudVisibilityAfterReplay();
            }
        }

        private void SetHudVisibleState(bool newState)
        {
            view.SetHudVisibilityState(newState);
        }

        /// <summary>
        /// Each flag of the state controls one part: score bar, info panel, actions panel, brick,
        /// charge meter and player controls.
        /// </summary>
        private void SetHudVisibilityState(MatchHudVisibilityState state)
        {
            if (state.scoreBoard)
            {
                view.AnimEvent_PresentScoreBar();
            }
            else
            {
                view.AnimEvent_HideScoreBar();
            }

            view.unitInfoView.gameObject.SetActive(state.infoPanel);
            view.actionsPanelView.gameObject.SetActive(state.actionPanel);

            brickSetVisibilitySignal.Dispatch(state.brick);

            view.powerBarsContainerView.gameObject.SetActive(state.chargeMeter);

            // Controls are suspended when the state does not allow them, hence the negation.
            setPlayerControlsSuspendedSignal.Dispatch(!state.playerControls);

            // The NavBar bit is always cleared from the current info bar flags, whatever the state
            // asks for; other bits are passed on unchanged.
            InfoBarVisibilityFlags infoBarVisibilityFlags = navigationService.infoBarVisibilityFlags;
            infoBarVisibilityFlags &= ~InfoBarVisibilityFlags.NavBar;
            setInfoBarVisibilitySignal.Dispatch(infoBarVisibilityFlags);
        }

        public void PrepareForReplay()
        {
            view.SetHudToReplayState(true);
        }

        public void ResetHudVisibilityAfterReplay()
        {
            view.SetHudToReplayState(false);
        }

        /// <summary>
        /// A null unit clears every tap label; otherwise the label is placed over the unit's
        /// current tile.
        /// </summary>
        private void OnTapUnit(UnitModel unitModel, string locKey)
        {
            if (unitModel == null)
            {
                view.ShowTextOnTile(null, string.Empty);
                return;
            }

            this.ShowTileSelectedHudHightlight(unitModel.currentTile, locKey);
        }

        private void OnTapTile(TileModel tileModel, string locKey)
        {
            // A tile without terrain is treated like no tile and clears the labels.
            if (tileModel == null || tileModel.terrain == null)
            {
                view.ShowTextOnTile(null, string.Empty);
                return;
            }

            this.ShowTileSelectedHudHightlight(tileModel, locKey);
        }

        private void ShowTileSelectedHudHightlight(TileModel tileModel, string label)
        {
            // Tile grid y maps to negative world z, with offsets on both axes: tile (3, 2) gives
            // world (3.8, 0, -2.5).
            Vector3 worldPos = new Vector3(tileModel.position.x + .8f, 0, -(tileModel.position.y + .5f));
            view.ShowTextOnTile(worldPos, label);
        }

        private void OnDamagePreviewPanel(SetDamageExchangeSignalParams damageParams)
        {
            // A request to hide the panel hides the exchange whatever units it carries.
            if (!damageParams.showPanel)
            {
                this.HideDamageExchange();
                return;
            }
            // Without both units there is nothing to compare, so the request is dropped and
            // nothing changes.
            if (damageParams.attackerUnit == null || damageParams.defenderUnit == null)
            {
                return;
            }
            // Factory actions are hidden unless the attack is an area attack; a missing attack
            // model counts as not area.
            if (damageParams.attackModelForAttackAgainstDefender == null || !damageParams.attackModelForAttackAgainstDefender.IsAoeAttack())
            {
                hideFactoryActionsSignal.Dispatch(false);
            }
            showUnitDamageExchangeSignal.Dispatch(damageParams);
        }

        private void HideDamageExchange()
        {
            hideUnitDamageExchangeSignal.Dispatch();
        }

        private void OnNewTurn()
        {
            // The opponent's turn panel is shown whenever the current player is not the local
            // player.
            bool show = matchPlayers.localPlayer.id != currentMatchService.currentMatch.state.currentPlayerState.id;

            view.ShowOpponentsTurnPanel(show);
        }

        private void OnMatchTimerStarted(float duration)
        {
            // Both countdown values stay 0 when the match has no template id or the mission has no
            // countdown ring list.
            int countdownRing = 0;
            int countdownNumber = 0;

            if (!string.IsNullOrEmpty(currentMatchService.currentMatch.vo.match_template_id))
            {
                MissionVO mission = missionData[currentMatchService.currentMatch.vo.match_template_id];
                if (mission.turn_timers.countdown_ring != null)
                {
                    // Only the first value of each list is used, and an empty list gives 0. The
                    // number list is read only when the ring list is present.
                    countdownRing = mission.turn_timers.countdown_ring.FirstOrDefault();
                    countdownNumber = mission.turn_timers.countdown_number.FirstOrDefault();
                }
            }

            brickMatchTimerStartedSignal.Dispatch(new BrickTimerParams(duration, countdownRing, countdownNumber));
        }

        private void OnMatchTimerUpdated(float duration)
        {
            // Timer updates reach the brick only during the player-turn state, so the brick timer
            // holds still in other states.
            if (battleFlowStateMachine.currentState is BattleFlowPlayerTurnState)
            {
                brickMatchTimerUpdatedSignal.Dispatch(duration);
            }
        }

        private void OnMatchTimerStopped()
        {
            brickMatchTimerEndedSignal.Dispatch();
        }
    }
}
