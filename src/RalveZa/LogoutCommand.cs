/*
 * Logs the given auth provider at the authentication log level and asks the auth service to log
 * out of it; the command finishes without waiting for the outcome.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
    public class LogoutCommand : Command
    {
        [Inject]
        public EnumAuthProvider authProvider { get; set; }
        [Inject]
        public IAuthService authService { get; set; }

        public override void Execute()
        {
            Logger.Log("LogoutCommand: " + authProvider, GameLoggerLevel.AUTHENTICATION);
            authService.Logout(authProvider);
        }
    }
}
