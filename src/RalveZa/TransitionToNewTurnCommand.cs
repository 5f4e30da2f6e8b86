/*
 * Plays the between-turns transition on the HUD and dispatches the injected promise when it has
 * finished. Execute fills in a default duration and hands StartTransition to the operation
 * executor, then returns at once. The coroutine waits for the HUD to be visible. It then shows
 * either a challenge title or the turn number and rewards, and waits for the view to finish
 * presenting. After that it waits at least paramSeconds and until the rewards are shown, then
 * hides the view. Callers learn that the transition is over only through the promise.
 */
using System.Collections;
using UnityEngine;
using strange.extensions.promise.impl;

namespace RalveZa
{
    public class TransitionToNewTurnCommand : strange.extensions.command.impl.Command
    {
        private static AudioInfoVO audioTurnTransition;

        // Parameters ------------------
        [Inject]
        public float paramSeconds { get; set; }

        [Inject]
        public bool presentChallenge { get; set; }

        [Inject]
        public Promise paramPromise { get; set; }
        // End Parameters ---------------

        [Inject] public IMatchHudService matchHudService { get; set; }
        [Inject] public ICurrentMatchService currentMatchService { get; set; }
        [Inject] public IMissionDataProvider missionData { get; set; }
        [Inject] public IMatchPlayers matchPlayers { get; set; }
        [Inject] public IOperationExecutor executor { get; set; }
        [Inject] public OnTurnTransitionExtensionPoint onTurnTransitionExtensionPoint { get; set; }

        [Inject] public BrickShowEndTurnSignal brickShowEndTurnSignal { get; set; }
        [Inject] public BrickSetVisibilitySignal brickSetVisibilitySignal { get; set; }
        [Inject] public IUserModel userModel { get; set; }
        [Inject] public IPlayerCommandExecutor iPlayerCommandExecutor { get; set; }
        [Inject] public IAudioService audioService { get; set; }
        [Inject] public IUnitDataProvider unitData { get; set; }
        [Inject] public IBundledTexturesLibrary bundledTexturesLibrary { get; set; }

        public override void Execute()
        {
            // A zero or negative duration falls back to the game default; for example 0 becomes
            // GameProperties.turntransitionDuration, while 2.5 is kept.
            if (paramSeconds <= float.Epsilon)
                paramSeconds = GameProperties.turntransitionDuration;

            executor.Execute(StartTransition());
        }

        IEnumerator StartTransition()
        {
            MatchHudView hudView = matchHudService.hudView;

            // Polls every frame until the HUD is visible, since the transition view is part of the
            // HUD.
            while (!hudView.presentableView.isVisible)
            {
                yield return null;
            }

            MatchModel match = currentMatchService.currentMatch;
            HudTurnTransitionView turnTransitionView = hudView.turnTransitionView;

            PlayerModel currPlayer = match.players.GetPlayer(match.state.currentPlayerState.id);
            // It is the local player's turn when the current player state's id equals the local
            // player's id.
            bool isLocalPlayersTurn = matchPlayers.localPlayer.id == match.state.currentPlayerState.id;

            int turnsUntilSensoRespawn = -1;

            // The senso panel needs both a count above -1 and a local turn.
            bool showSensoTurnsLeft = turnsUntilSensoRespawn > -1 && isLocalPlayersTurn;
            if (showSensoTurnsLeft)
            {
                string sensoClass = match.state.currentPlayerState.matchSettings.unitDeck.sensoClasses[0];
                string unitRef = match.state.currentPlayerState.matchSettings.unitClassIdToUnitDataRefs[sensoClass];
                UnitModel nextSenso = unitData.allSensos[unitRef];

                bundledTexturesLibrary.LoadUnitTexture(nextSenso.GetVisualId(), (texture)=>
                {
                    turnTransitionView.sensoImage.mainTexture = texture;
                });
            }

            TempTurnTransitionExtensionData extData = new TempTurnTransitionExtensionData();
            // Listeners on the extension point may set laserReward on this fresh object; otherwise
            // it stays at the int default of 0.
            onTurnTransitionExtensionPoint.Dispatch(extData);

            int turnFunds = StartNewTurnPlayerCommand.GetIncomeForTurn(match.state.currentPlayerState, match.state.currentTurn);
            int unitFunds = match.state.currentPlayerState.GetUnitGeneratedFundsIncome();
            // The funds reward is the turn income plus unit-generated income; for example 100 + 20
            // gives 120.
            int fundsTurnRewardAmount = turnFunds + unitFunds;
            int laserTurnRewardAmount = extData.laserReward;

            if(presentChallenge)
            {
                string playerName = string.Empty;
                // When the match template has no mission entry, the challenge is shown with an
                // empty name.
                if(missionData.ContainsKey(match.vo.match_template_id))
                {
                    playerName = missionData[match.vo.match_template_id].name;
                }
                turnTransitionView.SetChallengePresentation("TRIAL_TITLE", playerName);
            }
            else
            {
                turnTransitionView.SetValues(match.state.currentTurn, currPlayer, match.state.currentPlayerState, isLocalPlayersTurn, match.state.currentPlayerState.funds, fundsTurnRewardAmount, laserTurnRewardAmount);
                // The turn-transition sound is played only for the normal turn presentation, not
                // for a challenge.
                audioService.PlayFX(audioTurnTransition ?? (audioTurnTransition = audioService.GetAudioInfo(566626269)), 1f);
            }

            turnTransitionView.PresentView();
            if(isLocalPlayersTurn)
            {
                matchHudService.hudView.ShowOpponentsTurnPanel(false);
            }
           
            // The brick's visibility is changed only once the transition view is fully presented.
            while(turnTransitionView.presentable.state != PresentState.Presented)
            {
                yield return null;
            }

            brickSetVisibilitySignal.Dispatch(isLocalPlayersTurn);

            if(showSensoTurnsLeft)
            {
                yield return turnTransitionView.ShowSensoRespawnTurnsLeft(turnsUntilSensoRespawn);
            }

            // The fixed wait and the wait for rewards run one after the other, so the view stays
            // up at least paramSeconds.
            yield return new WaitForSeconds(paramSeconds);

            while(!turnTransitionView.doneShowingRewards)
            {
                yield return null;
            }

            turnTransitionView.HideView();

            // The end-turn brick and the promise wait until the view is fully hidden.
            while(turnTransitionView.presentable.state != PresentState.Hidden)
            {
                yield return null;
            }

            if(isLocalPlayersTurn)
                brickShowEndTurnSignal.Dispatch();

            // Dispatching the promise is the only completion signal for whoever started this
            // transition.
            paramPromise.Dispatch();
        }
    }

    /// <summary>
    /// Carries values that turn-transition extension listeners fill in; only laserReward is read.
    /// </summary>
    public class TempTurnTransitionExtensionData
    {
        public int laserReward;
    }
}
