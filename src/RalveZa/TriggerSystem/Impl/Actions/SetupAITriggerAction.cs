/*
 * Reads a comma-separated list of turn numbers and the match's AI level, then passes both,
 * together with the current match, to the Spark agent service's Init.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RalveZa.Spark;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.TriggerSystem.Impl.Actions;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("SetupAI", "Setup AI", "AI", "Sets up the AI.", "    Setup the AI with turn configuration ({0}).")]
public class SetupAITriggerAction : TriggerAction {

    [TriggerParam(0, "Turn configuration (-1: Never run AI, 0: Always runs AI on its turn, x(y,z,...): Do not run the AI on the given turns)")]
    private string excludeTurnsString {
        get { return GetParamValue<string>(0); }
    }

    [Inject]
    public ISparkAgentService sparkAgentService { get; set; }
    [Inject]
    public ICurrentMatchService currentMatchService { get; set; }

    public override IEnumerator Execute() {

        // For example, "3,5" becomes [3, 5] and "-1" becomes [-1]. int.Parse throws on any entry
        // that isn't an integer, such as the empty piece left by a trailing comma, and that
        // exception is not caught in this method.
        string[] excludeTurnsSplit = excludeTurnsString.Split(',');
        List<int> excludeTurns = excludeTurnsSplit.Select(int.Parse).ToList();
        int aiLevel = 0;        

        MatchModel matchModel = currentMatchService.currentMatch;
        string aiSettings = matchModel.settings.ai;
        // An empty or null ai setting keeps level 0. A non-numeric one logs the parse error and
        // also keeps 0, so Init still runs.
        if( !string.IsNullOrEmpty( aiSettings ) ) {
            try {
                aiLevel = int.Parse( aiSettings );
            } catch ( System.Exception e ) {
                Logger.Error( e.Message );
            }
        }        

        sparkAgentService.Init(excludeTurns, aiLevel, matchModel);
        yield break;
    }
}

}
