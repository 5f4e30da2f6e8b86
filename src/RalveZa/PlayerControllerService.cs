/*
 * Chooses and runs the player controller for the current turn. StartPlayerController stops any
 * controller still active, then picks a type by checking, in order, a sync sender turn, a sync
 * receiver turn, a user turn or IsPNPMatch, and an AI turn. It sets the info bar action button to
 * match, builds the controller through the match injector and starts it. Only one controller is
 * kept, and StopPlayerController stops and clears it.
 */
using System;
using strange.extensions.injector.api;
using UnityEngine;
using strange.extensions.signal.impl;

namespace RalveZa
{
    public class PlayerControllerService : IPlayerControllerService
    {
        [Inject(GameSceneInjection.MATCH_INJECTION_BINDER)]
        public ICrossContextInjectionBinder injectionBinder { get; set; }

        [Inject]
        public IUserModel userModel {get;set;}

        [Inject]
        public SetInfoBarVisibilitySignal setInfoBarVisibilitySignal {get;set;}

        [Inject]
        public INavigationService navigationService {get;set;}

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        IPlayerController activePlayerController;

        public void StartPlayerController(BattleFlowBlackboard battleFlowBlackboard)
        {
            MatchModel match = battleFlowBlackboard.currentMatch;
            PlayerStateModel playerState = match.state.currentPlayerState;

            // A controller that is still running is stopped with a warning before the new one
            // starts, so at most one is active.
            if (activePlayerController != null)
            {
                Logger.Warn("Active player controller already set!");
                StopActivePlayerController();
            }

            var playerController = GetPlayerController(battleFlowBlackboard);
            if (playerController != null)
            {
                activePlayerController = playerController;
                activePlayerController.Start(match, playerState);
            }
            else
            {
                // If no case matched, only an error is logged, and no controller is active until
                // the next start.
                Logger.Error(string.Format("Could not figure out which controller to enable! Match Type: {0}, Current player: {1}, User: {2}",
                    match.type.id, match.state.currentPlayerState.id, userModel.id));
            }
        }

        private IPlayerController GetPlayerController(BattleFlowBlackboard battleFlowBlackboard)
        {
            IPlayerController controller = null;

            // The check order breaks ties, so a sync sender or receiver turn wins before the user
            // and AI checks. The action button is shown only for the sender and the user or
            // IsPNPMatch controllers.
            if (currentMatchService.IsSyncSenderTurn())
            {
                SetInfoBarActionButtonVisible(true);
                controller = CreatePlayerController<SyncSenderPlayerController>();
            
            }
            else if (currentMatchService.IsSyncReceiverTurn())
            {
                SetInfoBarActionButtonVisible(false);
                controller = CreatePlayerController<SyncReceiverPlayerController>();
            
            }
            else if (currentMatchService.IsUserTurn() || currentMatchService.IsPNPMatch())
            {
                SetInfoBarActionButtonVisible(true);
                controller = CreatePlayerController<EntitySelectionPlayerController>();
            
            }
            else if (currentMatchService.IsAITurn())
            {
                SetInfoBarActionButtonVisible(false);
                controller = CreatePlayerController<CpuPlayerController>();
            }

            Logger.Log("PlayerControllerService: GetPlayerController: " + (controller != null ? controller.GetType().ToString() : "null"));

            return controller;
        }


        public void StopPlayerController()
        {
            if (activePlayerController != null)
            {
                StopActivePlayerController();
            }
        }

        private void StopActivePlayerController()
        {
            activePlayerController.Stop();
            activePlayerController = null;
        }

#region utility methods

        private void SetInfoBarActionButtonVisible(bool visible)
        {
            // Starts from the navigation service's current flags and changes only the ActionOrBack
            // bit, so every other info bar flag passes through unchanged.
            var currentFlags = navigationService.infoBarVisibilityFlags;

            if (visible)
            {
                currentFlags |= InfoBarVisibilityFlags.ActionOrBack;
            }
            else
            {
                currentFlags &= ~InfoBarVisibilityFlags.ActionOrBack;
            }
            
            setInfoBarVisibilitySignal.Dispatch(currentFlags);
        }

        private IPlayerController CreatePlayerController<T>() where T : new()
        {
            // A new T gets its injected properties from the match injector. The as cast yields
            // null when T is not an IPlayerController.
            return injectionBinder.injector.Inject(new T()) as IPlayerController;
        }
        #endregion
    }

    public class PlayerControllerStartedSignal : Signal<BattleFlowBlackboard>
    {
    }
}
