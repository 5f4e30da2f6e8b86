/*
 * Starts authentication: it initializes the auth service, switches the intro loading screen to the
 * authenticating message at zero progress, and then begins the session login.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
    public class InitAuthCommand : Command
    {
        [Inject]
        public IGameIntroService gameIntroService { get; set; }
        [Inject]
        public IAuthService authService { get; set; }

        public override void Execute()
        {
            Logger.Log("InitAuthCommand");

            authService.Init();
            gameIntroService.SetLoadingMessage("LOADING_AUTHENTICATING");
            gameIntroService.SetIntroLoadingProgress(GameIntroState.Authenticating, 0, true);

            // Called last, so the auth service is already initialized and the loading screen
            // already shows authentication; the command does not wait for the login result.
            authService.LoginSession();
        }
    }
}
