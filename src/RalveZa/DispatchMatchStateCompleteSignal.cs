/*
 * Strange command that, when executed, dispatches the injected complete signal with only the
 * match's state, not the whole match, from the injected init parameters.
 */
namespace RalveZa
{
    public class DispatchMatchStateCompleteSignal : strange.extensions.command.impl.Command
    {
        [Inject] public InitMatchStateCompleteSignal initMatchStateCompleteSignal { get; set; }

        [Inject] public MatchStateInitParams initParams { get; set; }

        public DispatchMatchStateCompleteSignal()
        {
        }

        public override void Execute()
        {
            initMatchStateCompleteSignal.Dispatch(initParams.match.state);
        }
    }
}
