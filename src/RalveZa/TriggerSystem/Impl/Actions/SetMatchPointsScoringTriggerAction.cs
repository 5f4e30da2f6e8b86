/*
 * Turns points scoring for the current match on or off by writing bool parameter 0 into the match
 * settings.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("SetMatchPointsScoring", "Set Points Scoring on/off", "Match", "Set Poins Scoring on/off", "    Points scoring active: {0}")]
    public class SetMatchPointsScoringTriggerAction : TriggerAction
    {
        [TriggerParam(0, "active")]
        private bool active
        {
            get { return GetParamValue<bool>(0); }
        }

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        public override IEnumerator Execute()
        {
            // Logs the new value at error level before the write, so each change appears in the
            // log.
            Logger.Error("Setting scoring: " + active);
            currentMatchService.currentMatch.settings.pointsScoring = active;

            yield break;
        }
    }
}
