/*
 * Readies the scene for a new turn by hiding any message being shown and dispatching the
 * cinematic-mode signal with false.
 */
namespace RalveZa
{
    public class SetupSceneForNewTurnCommand : strange.extensions.command.impl.Command
    {
        [Inject] public IMessageService messageService { get; set; }
        [Inject] public SetCinematicModeSignal setCinematicModeSignal { get; set; }

        public SetupSceneForNewTurnCommand()
        {
        }

        public override void Execute()
        {
            messageService.HideMessage();
            setCinematicModeSignal.Dispatch(false);
        }
    }
}
