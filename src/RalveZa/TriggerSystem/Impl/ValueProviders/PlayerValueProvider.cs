using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.ValueProviders
{
    /// <summary>
    /// Value provider: a player of the current match, by its place in the match's player order.
    /// </summary>
    [TriggerAction("Player", "Player", "Player", "The player of the current match at an index.", "    player ({0})")]
    public class PlayerValueProvider : TriggerValue<PlayerStateModel>
    {
        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [TriggerParam(0, "Index")]
        private int index
        {
            get { return GetParamValue<int>(0); }
        }

        public override PlayerStateModel GetValue()
        {
            return currentMatchService.currentMatch.state.playerStates.GetPlayerState(index);
        }
    }
}
