/*
 * Puts the intro loading progress into the Initiating state at zero and hides the main logo, both
 * synchronously.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
    public class LoadGameIntroCommand : Command
    {
        [Inject]
        public IGameIntroService gameIntroService { get; set; }

        public override void Execute()
        {
            Logger.Log("LoadGameIntroCommand");
            gameIntroService.SetIntroLoadingProgress(GameIntroState.Initiating, 0, true);
            gameIntroService.HideMainLogo();
        }
    }
}
