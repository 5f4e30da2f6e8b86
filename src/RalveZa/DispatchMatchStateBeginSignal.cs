/*
 * Strange command that, when executed, dispatches the injected begin signal with the whole match
 * object taken from the injected match-state init parameters.
 */
namespace RalveZa
{
    public class DispatchMatchStateBeginSignal : strange.extensions.command.impl.Command
    {
        [Inject] public InitMatchStateBeginSignal initMatchStateCompleteSignal { get; set; }

        [Inject] public MatchStateInitParams initParams { get; set; }

        public DispatchMatchStateBeginSignal()
        {
        }

        public override void Execute()
        {
            initMatchStateCompleteSignal.Dispatch(initParams.match);
        }
    }
}
