/*
 * Holds the command chain until the next turn may start. Execute retains the command and then
 * reaches WaitForTrigger in one of three ways: through a confirm dialog's callback, after the
 * loading screen when the match has just loaded, or at once. WaitForTrigger hides the loading
 * screen and listens once for the ready-to-start signal. It then announces that the player-turn
 * state was entered. When the ready signal arrives, the command is released.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
    public class WaitForStartNewTurnCommand : strange.extensions.command.impl.Command
    {
        [Inject] public IMessageService messageService { get; set; }
        [Inject] public ReadyToStartNewTurnSignal readyToStartNewTurnSignal { get; set; }
        [Inject] public BattleFlowPlayerTurnStateEnteredSignal playterTurnStateEnteredSignal { get; set; }
        [Inject] public MatchSceneFullyLoadedSignal matchSceneFullyLoadedSignal { get; set; }
        [Inject] public PresentMatchHudSignal presentMatchHudSignal { get; set; }
        [Inject] public HideLoadingScreenSignal hideLoadingScreenSignal { get; set; }
        [Inject] public StartNewTurnSignalParams newTurnParams { get; set; }

        [Inject] public ICurrentMatchService currentMatchService { get; set; }
        [Inject] public IMissionDataProvider missionData { get; set; }
        [Inject] public INavigationService navigationService { get; set; }
        [Inject] public IOperationExecutor executor { get; set; }

        public WaitForStartNewTurnCommand()
        {
        }

        public override void Execute()
        {
            // Retained before branching because every path finishes later, from a dialog callback,
            // a coroutine or a signal.
            Retain();
            if (newTurnParams.showConfirmDialog)
                messageService.ShowConfirmMessage("Is the next player ready?", WaitForTrigger);
            else if (newTurnParams.matchJustLoaded)
            {
                WaitForLoadingScreen();
            }
            else
            {
                WaitForTrigger();
            }
        }

        void WaitForLoadingScreen()
        {
            // Missions with loadout turned off go ahead at once; otherwise a coroutine waits until
            // the match-start view is no longer on top.
            bool hideScreen = !missionData[currentMatchService.currentMatch.vo.match_template_id].loadout_enabled;
            if (hideScreen)
            {
                WaitForTrigger();
                matchSceneFullyLoadedSignal.Dispatch();
            }
            else
            {
                IEnumerator coro = WaitForLoading();
                executor.Execute(coro);
            }
        }

        IEnumerator WaitForLoading()
        {
            while (navigationService.IsViewOnTop(ViewId.MATCH_START))
            {
                yield return null;
            }

            WaitForTrigger();
            matchSceneFullyLoadedSignal.Dispatch();
        }

        void WaitForTrigger()
        {
            hideLoadingScreenSignal.Dispatch();
            // The one-shot listener is added before the entered signal goes out, so it is already
            // in place if the ready signal is raised during that dispatch.
            readyToStartNewTurnSignal.AddOnce(OnStartPlayerController);
            playterTurnStateEnteredSignal.Dispatch();
        }

        void OnStartPlayerController()
        {
            // Ends the command that Execute retained, letting the chain go on to the new turn.
            Release();
        }

    }
}
