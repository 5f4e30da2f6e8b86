namespace RalveZa
{
    public class DispatchMatchSceneCompleteSignal : strange.extensions.command.impl.Command
    {
        [Inject] public InitMatchSceneCompleteSignal initMatchSceneCompleteSignal { get; set; }

        [Inject] public MatchModel paramMatch { get; set; }

        public DispatchMatchSceneCompleteSignal()
        {
        }

        /// <summary>
        /// Tells the battle flow that the match scene is set up for this match.
        /// </summary>
        public override void Execute()
        {
            initMatchSceneCompleteSignal.Dispatch(paramMatch);
        }
    }
}
