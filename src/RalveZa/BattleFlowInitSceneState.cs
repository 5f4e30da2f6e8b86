/*
 * Prepares the match scene once player setup is done. On entry it copies the current match and
 * this device's player id onto the shared blackboard. It then runs a coroutine through the
 * injected executor that polls each frame until the grid service reports it is initialized. The
 * mission's auto_load flag decides the next step: proceed at once, or show a tap-to-continue
 * prompt and wait for its done signal. CheckMatchSceneReady then advances straight away if the
 * scene already loaded; otherwise it dispatches the scene init signal and waits once for its
 * completion before moving to BattleFlowInitMatchState.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
    public class BattleFlowInitSceneState : State<BattleFlowBlackboard>
    {
        [Inject] public ICurrentMatchService currentMatchService { get; set; }
        [Inject] public IUserModel userModel { get; set; }
        [Inject] public IMissionDataProvider missionData { get; set; }
        [Inject] public InitMatchSceneSignal initMatchSceneSignal { get; set; }
        [Inject] public InitMatchSceneCompleteSignal initMatchSceneCompleteReadySignal { get; set; }
        [Inject] public INavigationService navigationService { get; set; }
        [Inject] public IOperationExecutor executor { get; set; }
        [Inject] public IMatchGridService gridService { get; set; }
        [Inject] public LoadingScreenShowTapToContinueSignal loadingScreenShowTapToContinueSignal { get; set; }
        [Inject] public LoadingScreenTapToContinueDoneSignal loadingScreenTapToContinueDoneSignal { get; set; }

        /// <summary>
        /// Set only in SetMatchSceneReady and never reset here, so if this instance is entered
        /// again the scene init signal is not dispatched a second time.
        /// </summary>
        private bool sceneHasLoaded;

        public override void OnEnter(StateTransitionData transitionData)
        {
            Logger.Log("BattleFlowInitSceneState::OnEnter", GameLoggerLevel.BATTLE_FLOW);
            base.OnEnter(transitionData);

            data.currentMatch = currentMatchService.currentMatch;
            // Finds this device's player in the match by the logged-in user id; that player's id
            // is what later states read from the blackboard.
            PlayerModel player = data.currentMatch.players.GetPlayer(userModel.id);
            data.deviceUserId = player.id;

            // The wait runs as a coroutine so OnEnter returns at once; nothing further happens in
            // this state until the grid is ready.
            executor.Execute(WaitForGridAndMapBundle());
        }

        private IEnumerator WaitForGridAndMapBundle()
        {
            // Yields null on each pass, so the check repeats once per executor step; there is no
            // timeout, so the coroutine waits for as long as the grid stays uninitialized.
            while (gridService.isInitialized == false)
            {
                yield return null;
            }
            Logger.Log("BattleFlowInitSceneState::GridInitialized", GameLoggerLevel.BATTLE_FLOW);

            // Mission data is indexed by the match template id; when auto_load is true, the
            // tap-to-continue prompt is skipped entirely.
            bool autoLoad = missionData[currentMatchService.currentMatch.vo.match_template_id].auto_load;
            if (autoLoad)
            {
                UnloadLoadingScreen();
            }
            else
            {
                // The done listener is registered before the show signal is dispatched, so a done
                // signal raised during that dispatch is not missed; AddOnce drops it after its
                // first call.
                loadingScreenTapToContinueDoneSignal.AddOnce(UnloadLoadingScreen);
                loadingScreenShowTapToContinueSignal.Dispatch();
            }
        }

        private void UnloadLoadingScreen()
        {
            Logger.Log("BattleFlowInitSceneState::UnloadLoadingScreen", GameLoggerLevel.BATTLE_FLOW);
            CheckMatchSceneReady();
        }

        /// <summary>
        /// Polls each frame while the MATCH_START view is the top view, then runs the same
        /// readiness check that UnloadLoadingScreen runs.
        /// </summary>
        private IEnumerator WaitForMatchStartAnimationToComplete()
        {
            while (navigationService.IsViewOnTop(ViewId.MATCH_START))
            {
                yield return null;
            }
            CheckMatchSceneReady();
        }

        private void CheckMatchSceneReady()
        {
            Logger.Log("BattleFlowInitSceneState::CheckMatchSceneReady", GameLoggerLevel.BATTLE_FLOW);
            if (sceneHasLoaded)
            {
                SetMatchSceneReady(data.currentMatch);
            }
            else
            {
                // Subscribed once, before the dispatch, for the same ordering reason; the
                // completion signal hands the match to SetMatchSceneReady.
                initMatchSceneCompleteReadySignal.AddOnce(SetMatchSceneReady);
                initMatchSceneSignal.Dispatch(data.currentMatch);
            }
        }

        /// <summary>
        /// The match argument comes from the completion signal and is not read, because the
        /// blackboard already holds the current match.
        /// </summary>
        private void SetMatchSceneReady(MatchModel match)
        {
            sceneHasLoaded = true;
            stateMachine.ChangeState<BattleFlowInitMatchState>();
        }
    }
}
