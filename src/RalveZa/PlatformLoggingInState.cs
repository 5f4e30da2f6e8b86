/*
 * Signs the player in to Google Play Games on Android. It first checks through Unity's Java bridge
 * that the Play Games app has a launch intent, then that Play services report OK; if either check
 * fails it goes to logged-out. Otherwise it subscribes to connection results, starts the
 * connection and shows authenticating progress. The result handler updates the loading message and
 * moves to logged-in or logged-out, but once loginAttempted is set, later results change only the
 * message and not the state.
 */
using UnityEngine;

namespace RalveZa
{
	public class PlatformLoggingInState : State<PlatformAuthBlackboard>
	{
        [Inject]
        public IGameIntroService gameIntroService { get; set; }

        [Inject]
        public IAuthService authService { get; set; }

        public override void OnEnter(StateTransitionData transitionData) {
            base.OnEnter(transitionData);
            Login();
        }

        private void Login() {
            if (!IsGooglePlayGamesInstalled()) {
                Logger.Log("GooglePlay Games is not installed!");
                stateMachine.ChangeState<PlatformLoggedOutState>();
                return;
            }

            GP_PlayServicesStatus status = GooglePlayManager.Instance.GetPlayServicesStatus();
            if (status == GP_PlayServicesStatus.PLAY_SERVICES_OK) {
                // Platform is available, so login
                Logger.Log("Google Play Connect", GameLoggerLevel.AUTHENTICATION);
                // The handler is attached to the static event before Connect is called, so a
                // result that arrives immediately is still received.
                GooglePlayConnection.ActionConnectionResultReceived += OnGooglePlayConnectionResult;
                GooglePlayConnection.Instance.Connect();
                gameIntroService.SetLoadingMessage("LOADING_AUTHENTICATING_GOOGLEPLAY_LOGIN");
                // Progress starts at 0 here; the result handler sets it to 0.95 whether the
                // connection succeeds or fails.
                gameIntroService.SetIntroLoadingProgress(GameIntroState.Authenticating, 0.0f);
                return;
            }

            Logger.Log("Google Play can't be used: " + GooglePlayManager.Instance.GetPlayServicesStatus(), GameLoggerLevel.AUTHENTICATION);
            stateMachine.ChangeState<PlatformLoggedOutState>();
            return;
        }

        /// <summary>
        /// Asks Android's PackageManager for a launch intent for the Play Games package. Any
        /// exception from that Java call is swallowed and counts as not installed, as does a null
        /// intent.
        /// </summary>
        private bool IsGooglePlayGamesInstalled() {
            AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject getPackageManager = activity.Call<AndroidJavaObject>("getPackageManager");
		
            AndroidJavaObject getLaunchIntentForPackage = null;
            try {
                getLaunchIntentForPackage = getPackageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", "com.google.android.play.games");
            } catch (System.Exception e) {
			
            }

            return (getLaunchIntentForPackage != null);
        }

        private void OnGooglePlayConnectionResult(GooglePlayConnectionResult result) {
            if (result != null && result.code == GP_ConnectionResultCode.CONNECTION_RESULT_SUCCESS) {
                Logger.Log("Google Play Connected", GameLoggerLevel.AUTHENTICATION);

                gameIntroService.SetLoadingMessage("LOADING_AUTHENTICATING_GOOGLEPLAY_LOGIN_SUCCESS");
                gameIntroService.SetIntroLoadingProgress(GameIntroState.Authenticating, 0.95f);

                // The flag is set before the state changes, so after the first success any repeat
                // result only updates the message until PlatformLoggedOutState clears the flag.
                if (data.loginAttempted) {
                    return;
                }

                data.loginAttempted = true;
                stateMachine.ChangeState<PlatformLoggedInState>();
            } else {
                Logger.Log("Google Play Disconnected: " + result.code, GameLoggerLevel.AUTHENTICATION);

                gameIntroService.SetLoadingMessage("LOADING_AUTHENTICATING_GOOGLEPLAY_LOGIN_FAILURE");
                gameIntroService.SetIntroLoadingProgress(GameIntroState.Authenticating, 0.95f);

                // A failure that arrives after a successful login does not drop the machine back
                // to logged-out.
                if (data.loginAttempted) {
                    return;
                }

                stateMachine.ChangeState<PlatformLoggedOutState>();
            }
            Logger.Log("Google Play Connection Result: code: " + result.code, GameLoggerLevel.AUTHENTICATION);
        }
	}
}
