/*
 * Starts the battle flow. It marks the match as just loaded, resets achievement gathering, and
 * pushes the match HUD view. Only after the push resolves does it anchor the HUD to its root and
 * pick the next state. A match the server already marks complete loads its final snapshot and
 * skips straight to scene setup; any other match goes through player setup.
 */
using UnityEngine;

namespace RalveZa
{
    public class BattleFlowInitializingState : State<BattleFlowBlackboard>
    {
        [Inject] public ICurrentMatchService currentMatchService { get; set; }
        [Inject] public INavigationService navigationService { get; set; }
        [Inject] public IMatchHudService matchHudService { get; set; }
        [Inject] public IRewardsService rewardsService { get; set; }
        [Inject] public IQuestService questService { get; set; }

        public override void OnEnter(StateTransitionData transitionData)
        {
            Logger.Log("BattleFlowInitializingState::OnEnter", GameLoggerLevel.BATTLE_FLOW);
            base.OnEnter(transitionData);

            // Read and then cleared by BattleFlowStartNewTurnState when the first turn starts.
            data.matchJustLoaded = true;
            rewardsService.ResetMatchAchievementGathering();

            navigationService.PushView<MatchHudView>(ViewId.MATCHHUD, false).Then(hudView =>
            {
                hudView.widget.SetAnchor(matchHudService.hudUIRoot.gameObject, 0, 0, 0, 0);

                if (currentMatchService.currentMatch.serverState.isComplete)
                {
                    // The stored snapshot lets later states rebuild the finished match without
                    // running player setup.
                    data.matchStateVo = MatchStateVO.DeserializeState(currentMatchService.currentMatch.vo.final_snapshot);
                    stateMachine.ChangeState<BattleFlowInitSceneState>();
                }
                else
                {
                    stateMachine.ChangeState<BattleFlowPlayerSetupState>();
                }
            });
        }
    }
}
