/*
 * Logs the requested auth provider at the authentication log level and hands it to the auth
 * service to log in; the command finishes without waiting for the result.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
    public class LoginCommand : Command
    {
        [Inject]
        public EnumAuthProvider paramAuthProvider { get; set; }
        [Inject]
        public IAuthService authService { get; set; }

        public override void Execute()
        {
            Logger.Log("LoginCommand: " + paramAuthProvider, GameLoggerLevel.AUTHENTICATION);
            authService.Login(paramAuthProvider);
        }
    }
}
