using System.Collections.Generic;
using System.Linq;
using RalveZa.Spark.Utils;

namespace RalveZa.Spark.Impl
{
    /// <summary>
    /// Picks the action to take from the weighted actions: those weighing more than the think
    /// options' threshold (each weight scaled by the behavior's weight for its action node) are
    /// ranked, and one of the best maxSelectableRandomActions is chosen at random. With none left,
    /// the turn ends.
    /// </summary>
    [SparkModule]
    public class FinalCommandsBlackboardExpert : SparkBlackboardExpert<FinalCommands>
    {
        [Inject]
        public IPlayerCommandService playerCommandService { get; set; }

        protected override void PerformRequest(SparkBlackboardRequest<FinalCommands> request)
        {
            blackboard.RetrieveData(SparkBlackboardKeys.WeightedActions, OnWeightedActionsRetrieved);
        }

        private void OnWeightedActionsRetrieved(IWeightedActionCollection weightedActions)
        {
            SparkAgentThinkOptions thinkOptions = (SparkAgentThinkOptions)req.parameters;

            List<IWeightedAction> ranked = weightedActions
                .Where(action => Weigh(action, thinkOptions) > thinkOptions.threshold)
                .OrderByDescending(action => Weigh(action, thinkOptions))
                .ToList();

            if (ranked.Count == 0)
            {
                SparkLogger.Log("No action worth taking, ending the turn.", (int)LogLevel.Info);
                Complete(new FinalCommands(new List<IPlayerCommand> { playerCommandService.CreatePlayerCommand<EndTurnPlayerCommand>() }), SparkBlackboardStorageScope.None);
                return;
            }

            int choices = System.Math.Min(ranked.Count, System.Math.Max(1, thinkOptions.maxSelectableRandomActions));
            IWeightedAction chosen = ranked[UnityEngine.Random.Range(0, choices)];
            SparkLogger.Log("Chose " + chosen, (int)LogLevel.Info);

            Complete(new FinalCommands(chosen.GetAssociatedPlayerCommand()), SparkBlackboardStorageScope.None);
        }

        private static float Weigh(IWeightedAction action, SparkAgentThinkOptions thinkOptions)
        {
            return action.weight * thinkOptions.behavior.GetWeight(action.associatedActionNode.name);
        }
    }
}
