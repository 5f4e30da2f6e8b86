/*
 * Final state after a successful Turbo login request. For a normal login it copies the response
 * into the user model, including the session token, sets the ping server URL and then pushes the
 * currency balance. When the request was linking or unlinking a provider, it only dispatches the
 * associate-complete signal with true and the response, leaving the user model untouched.
 */
using UnityEngine;

namespace RalveZa
{
    public class TurboLoggedInState : State<TurboAuthBlackboard>
    {
        #region Dependencies

        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public IGameIntroService gameIntroService { get; set; }

        [Inject]
        public UpdateBalanceSignal updateBalanceSignal { get; set; }

        /**
         * Indicate that the link / unlink Auth Provider process is complete
         */
        [Inject]
        public AssociateLoginCompleteSignal associateLoginCompleteSignal { get; set; }

        #endregion

        public override void OnEnter(StateTransitionData transitionData) {
            base.OnEnter(transitionData);

            if (!data.associateProvider && !data.unassociateProvider) {
                LoginUser();
            } else {
                associateLoginCompleteSignal.Dispatch(true, data.responseVO);
            }
        }

        private void LoginUser() {
            gameIntroService.SetLoadingMessage("LOADING_AUTHENTICATING_TURBO_LOGIN");
            gameIntroService.SetIntroLoadingProgress(GameIntroState.Authenticating, 0.95f);

            LoginResponseVO loginResponseVO = data.responseVO;

            // The session token itself is not written to the log, only whether one is present.
            Logger.Log("session_token: " + (string.IsNullOrEmpty(loginResponseVO.session_token) ? "<none>" : "<redacted>"), GameLoggerLevel.AUTHENTICATION);
            Logger.Log("turbo_user_id: " + loginResponseVO.turbo_user_id, GameLoggerLevel.AUTHENTICATION);
            Logger.Log("name: " + loginResponseVO.name, GameLoggerLevel.AUTHENTICATION);
            Logger.Log("photo_url: " + loginResponseVO.photo_url, GameLoggerLevel.AUTHENTICATION);

            Logger.Log("Saving Turbo session token", GameLoggerLevel.AUTHENTICATION);

            userModel.turboSessionToken = loginResponseVO.session_token;
            userModel.id = loginResponseVO.turbo_user_id;
            userModel.username = loginResponseVO.name;
            userModel.photo_url = loginResponseVO.photo_url;
            userModel.loggedIn = true;
            userModel.xp = loginResponseVO.xp;
            userModel.level = loginResponseVO.level;
            userModel.cred = loginResponseVO.pvp_cred;
            userModel.pvpTier = loginResponseVO.pvp_tier;
			GameProperties.connectionPingServerUrl = loginResponseVO.ping_server_url;

            // The colours are copied only when the two indices differ; for example, 2 and 2 leaves
            // the user's current colours as they are.
            if(loginResponseVO.primaryColorIndex != loginResponseVO.secondaryColorIndex) {
                userModel.primaryColorIndex = loginResponseVO.primaryColorIndex;
                userModel.secondaryColorIndex = loginResponseVO.secondaryColorIndex;
            }

            // The balance is pushed last, after the user model has been filled in.
            updateBalanceSignal.Dispatch(loginResponseVO.currency_balance, false);
        }
    }
}
