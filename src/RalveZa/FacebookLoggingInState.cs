/*
 * Records a login attempt and asks the Facebook SDK to log in with the public_profile read
 * permission. The response moves to logged-in with the token stored, or back to logged-out.
 */
using Facebook.Unity;
using UnityEngine;
using System.Collections.Generic;

namespace RalveZa
{
	public class FacebookLoggingInState : State<FacebookAuthBlackboard>
    {
        public override void OnEnter(StateTransitionData transitionData) {
            base.OnEnter(transitionData);
            
            // Set before the request is made, so the attempt is recorded even if no response
            // arrives.
            data.loginAttempted = true;
			Login();
		}

		private void Login() {
			List<string> read = new List<string>() {
                "public_profile"
            };
            FB.LogInWithReadPermissions(read, OnLoginResponse);
		}

        private void OnLoginResponse(ILoginResult result) {
            if (FB.IsLoggedIn) {
                Logger.Log("Facebook Logged In", LoggerLevel.NETWORK);
                Logger.Log("Access Token: " + result.AccessToken, LoggerLevel.NETWORK);

                // FB.IsLoggedIn alone is not enough: a result with no access token is treated as a
                // cancellation.
                if (result.AccessToken != null) {
                    data.accessToken = result.AccessToken.TokenString;
                    stateMachine.ChangeState<FacebookLoggedInState>();
                } else {
                    Logger.Log("Facebook Cancelled", LoggerLevel.NETWORK);
                    stateMachine.ChangeState<FacebookLoggedOutState>();
                }
			} else {
                Logger.Log("Facebook Cancelled", LoggerLevel.NETWORK);
                stateMachine.ChangeState<FacebookLoggedOutState>();
            }
		}
	}
}
