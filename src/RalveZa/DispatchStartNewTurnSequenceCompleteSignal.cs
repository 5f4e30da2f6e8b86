namespace RalveZa
{
    public class DispatchStartNewTurnSequenceCompleteSignal : strange.extensions.command.impl.Command
    {
        [Inject] public StartNewTurnSequenceCompleteSignal startNewTurnSequenceCompleteSignal { get; set; }

        public DispatchStartNewTurnSequenceCompleteSignal()
        {
        }

        /// <summary>
        /// Tells the battle flow that the commands starting the new turn have all run.
        /// </summary>
        public override void Execute()
        {
            startNewTurnSequenceCompleteSignal.Dispatch();
        }
    }
}
