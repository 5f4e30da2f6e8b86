
/*
 * Shows the opponent timer only in PvP matches. Once config is ready, it starts the view's timer
 * with the first turn time limit of the match's mission, when that mission is known. Non-PvP
 * matches hide the timer without starting it.
 */
namespace RalveZa
{
    public class OpponentTimerMediator : ListenerMediator
    {
        [Inject] public OpponentTimerView view { get; set; }

        [Inject] public ICurrentMatchService currentMatchService { get; set; }

        [Inject] public IMissionDataProvider missionData { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
        }

        protected override void OnConfigReady()
        {
            base.OnConfigReady();

            bool isPvP = currentMatchService.currentMatch.type == MatchType.PVP;

            if (isPvP && missionData.ContainsKey(currentMatchService.currentMatch.vo.match_template_id))
            {
                MissionVO mission = missionData[currentMatchService.currentMatch.vo.match_template_id];
                view.InitTimer(mission.turn_timers.limit[0]);
            }

            view.SetTimerActive(isPvP);
        }
    }
}
