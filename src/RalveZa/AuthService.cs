/*
 * Coordinates login across three providers (a Turbo device/session provider, a platform provider
 * and Facebook) and turns their outcomes into success or failure signals plus app-load analytics
 * events. Providers call back into LoginSuccess, LoginFail and the Show* dialog methods, and the
 * dialog close handlers then either retry through the Turbo provider or report failure. A session
 * login sets doingSessionLogin, which blocks manual Login calls until LoginSuccess clears it and
 * makes each LoginFail schedule another LoginSession after a delay instead of dispatching failure.
 * Init must run first, since it creates the login-record queue and initialises all three
 * providers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

namespace RalveZa
{
    public class AuthService : MonoBehaviour, IAuthService
    {
        #region Localization keys

        /// <summary>
        /// Keys looked up through Localization.Get for the users-don't-match dialog shared by
        /// Facebook and platform, and for the account-exists dialog.
        /// </summary>
        private const string USERS_DONT_MATCH_TITLE_KEY = "USERS_DONT_MATCH_TITLE";
        private const string USERS_DONT_MATCH_MESSAGE_KEY = "USERS_DONT_MATCH_MESSAGE";
        private const string USERS_DONT_MATCH_YES_KEY = "USERS_DONT_MATCH_YES";
        private const string USERS_DONT_MATCH_NO_KEY = "USERS_DONT_MATCH_NO";
        private const string ACCOUNT_EXISTS_TITLE_KEY = "ACCOUNT_EXISTS_TITLE";
        private const string ACCOUNT_EXISTS_MESSAGE_KEY = "ACCOUNT_EXISTS_MESSAGE";
        private const string ACCOUNT_EXISTS_YES_KEY = "ACCOUNT_EXISTS_YES";
        private const string ACCOUNT_EXISTS_NO_KEY = "ACCOUNT_EXISTS_NO";

        /// <summary>
        /// Public keys for a go-to-settings prompt; nothing in this class reads them.
        /// </summary>
        public const string LOGIN_GC_GOTO_SETTINGS_TITLE = "LOGIN_GC_GOTO_SETTINGS_TITLE";
        public const string LOGIN_GC_GOTO_SETTINGS_MESSAGE = "LOGIN_GC_GOTO_SETTINGS_MESSAGE";
        public const string LOGIN_GC_GOTO_SETTINGS_OK = "LOGIN_GC_GOTO_SETTINGS_OK";
        public const string LOGIN_GC_GOTO_SETTINGS_CANCEL = "LOGIN_GC_GOTO_SETTINGS_CANCEL";

        #endregion

        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public LoginSuccessSignal loginSuccessSignal { get; set; }

        [Inject]
        public LoginFailSignal loginFailSignal { get; set; }

        [Inject]
        public SendAppLoadAnalyticsSignal sendAppLoadAnalyticsSignal { get; set; }

        [Inject]
        public ITurboAuthProvider turboAuthProvider { get; set; }

        [Inject]
        public IPlatformAuthProvider platformAuthProvider { get; set; }

        [Inject]
        public IFacebookAuthProvider facebookAuthProvider { get; set; }

        [Inject]
        public IOperationExecutor operationExecutor { get; set; }

        /// <summary>
        /// True when the current login run started from a stored Turbo session token; set by
        /// LoginSession and reset to false by Login.
        /// </summary>
        public bool sessionedFlow { get; set; }
        /// <summary>
        /// Records of earlier successful logins, consumed front to back by
        /// AttemptLastSuccessfulLogin; created empty in Init and null before it.
        /// </summary>
        public Queue<LoginRecordVO> loginRecords { get; set; }

        /// <summary>
        /// Set by LoginSession and cleared only in LoginSuccess; while set, Login is ignored and
        /// LoginFail retries instead of reporting failure.
        /// </summary>
        bool doingSessionLogin = false;
        int attemptsCount = 0;
        /// <summary>
        /// Number of failed session logins so far; StartDelayedLogin uses it to pick and cap the
        /// retry delay.
        /// </summary>
        int failedCount = 0;

        /// <summary>
        /// Must be called before Login, LoginSession or AttemptLastSuccessfulLogin, because it
        /// creates the queue and initialises each provider.
        /// </summary>
        public void Init()
        {
            Logger.Log("Init", null);

            loginRecords = new Queue<LoginRecordVO>();

            turboAuthProvider.Init();
            platformAuthProvider.Init();
            facebookAuthProvider.Init();
        }

        /// <summary>
        /// Turbo is the account itself, so asking to log out of it only logs an error; the other
        /// providers are unlinked through their own Logout.
        /// </summary>
        public void Logout(EnumAuthProvider authProvider)
        {
            if (authProvider == EnumAuthProvider.Turbo)
            {
                Logger.Error("We should not logout from TurboAuthProvider, just login as a new user!");
            }
            else if (authProvider == EnumAuthProvider.Platform)
            {
                platformAuthProvider.Logout();
            }
            else if (authProvider == EnumAuthProvider.Facebook)
            {
                facebookAuthProvider.Logout();
            }
        }

        /// <summary>
        /// Explicit login for one provider. Clears sessionedFlow so the result is handled as a
        /// non-session login; a Platform request is dropped when the platform provider is not
        /// running.
        /// </summary>
        public void Login(EnumAuthProvider authProvider)
        {
            if (doingSessionLogin)
            {
                //Don't allow login if we are in the process of logging in in with session, it might screw things up later
                return;
            }

            Logger.Log("Login: " + authProvider, GameLoggerLevel.AUTHENTICATION);

            sessionedFlow = false;

            if (authProvider == EnumAuthProvider.Turbo)
            {
                turboAuthProvider.Login(TurboLoginType.DEVICE, true);
            }
            else if (authProvider == EnumAuthProvider.Platform)
            {
                if(platformAuthProvider.IsActive())
                {
                    platformAuthProvider.Login();
                }
            }
            else if (authProvider == EnumAuthProvider.Facebook)
            {
                facebookAuthProvider.Login();
            }
        }

        /// <summary>
        /// Startup login, tried in this order: stored Turbo session token, then the platform
        /// provider if it is running, otherwise a fresh device login. The AUTH_INIT analytics event
        /// is sent whichever branch ran, and DelayedLogin re-enters this method after each session
        /// failure.
        /// </summary>
        public void LoginSession()
        {
            Logger.Log("Login: " + TurboLoginType.SESSION.id, GameLoggerLevel.AUTHENTICATION);

            doingSessionLogin = true;

            sessionedFlow = userModel.turboSessionTokenExists;
            if (sessionedFlow)
            {
                turboAuthProvider.Login(TurboLoginType.SESSION, false);
            }
            else if (platformAuthProvider.IsActive())
            {
                platformAuthProvider.Login();
            }
            else if (!sessionedFlow)
            {
                turboAuthProvider.Login(TurboLoginType.DEVICE, true);
            }

            sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.AUTH_INIT));
        }

        /// <summary>
        /// Replays stored login records one at a time: each call dequeues one record and hands it
        /// to the matching provider, whose outcome may call back here for the next record. A record
        /// with an unrecognised type is skipped by recursing at once, and an empty or missing queue
        /// ends in LoginFail. For example, with queue [PLATFORM, FACEBOOK], the platform is tried
        /// first; if it is not logged in it calls back here and Facebook is tried.
        /// </summary>
        public void AttemptLastSuccessfulLogin()
        {
            Logger.Log("Attempt Last Successful Login", GameLoggerLevel.AUTHENTICATION);

            if (loginRecords != null && loginRecords.Count > 0)
            {
                LoginRecordVO current = loginRecords.Dequeue();
                TurboLoginType type = TurboLoginType.GetById(current.type);
                if (type == TurboLoginType.FACEBOOK)
                {
                    facebookAuthProvider.AttemptLastSuccessfulLogin(current);
                }
                else if (type == TurboLoginType.PLATFORM)
                {
                    platformAuthProvider.AttemptLastSuccessfulLogin(current);
                }
                else if (type == TurboLoginType.DEVICE)
                {
                    // A device record needs no stored identity, so the Turbo provider logs in with
                    // the device directly.
                    turboAuthProvider.Login(TurboLoginType.DEVICE, false);
                }
                else
                {
                    AttemptLastSuccessfulLogin();
                }
            }
            else
            {
                LoginFail();
            }
        }

        public void LoginSuccess(LoginResponseVO responseVO = null)
        {
            Logger.Log("Login Success", GameLoggerLevel.AUTHENTICATION);

            // Ends any session login so later Login calls and failures are handled normally.
            doingSessionLogin = false;

            // A null response is replaced with an empty LoginResponseVO so listeners always
            // receive an object.
            if (responseVO == null)
            {
                responseVO = new LoginResponseVO();
            }

            // When the server returns server_url, later requests go to
            // GameProperties.serverProtocol + server_url + "/"; an empty or missing value keeps
            // the current URL.
            if (!string.IsNullOrEmpty(responseVO.server_url))
            {
                GameProperties.serverUrl = GameProperties.serverProtocol + responseVO.server_url + "/";
                Logger.Log("Login - New Server URL: " + GameProperties.serverUrl, GameLoggerLevel.AUTHENTICATION);
            }

            loginSuccessSignal.Dispatch(responseVO);
            sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.AUTH_COMPLETE));
        }

        /// <summary>
        /// During a session login a failure never reaches listeners and schedules another
        /// LoginSession instead, so the failure signal and AUTH_FAIL event are sent only for
        /// non-session flows.
        /// </summary>
        public void LoginFail(LoginResponseVO responseVO = null)
        {
            Logger.Log("Login Fail", GameLoggerLevel.AUTHENTICATION);

            if (doingSessionLogin)
            {
                StartDelayedLogin();
            }
            else
            {
                if (responseVO == null)
                {
                    responseVO = new LoginResponseVO();
                }

                loginFailSignal.Dispatch(responseVO);
                sendAppLoadAnalyticsSignal.Dispatch(new AppLoadAnalyticsParam(AppLoadAnalyticsState.AUTH_FAIL));
            }
        }

        /**
         * ------------- Error Handling -------------
         */

        private void StartDelayedLogin()
        {
            // Picks the retry delay from GameProperties.loginDelayedLoginTime by failure count,
            // clamped to the last entry, then waits Math.Min(failedCount, delay) after
            // incrementing. Example with delays [1, 5, 10]: the first failure uses index 0 and
            // waits min(1,1)=1, the second uses index 1 and waits min(2,5)=2, the fourth uses
            // index 2 and waits min(4,10)=4.
            int index = Math.Min(failedCount, GameProperties.loginDelayedLoginTime.Count - 1);
            int delay = GameProperties.loginDelayedLoginTime[index];

            failedCount++;
            operationExecutor.ExecuteWithDelay(DelayedLogin(), Math.Min(failedCount, delay));
        }

        /// <summary>
        /// Coroutine wrapper so operationExecutor can run LoginSession after the delay; it does its
        /// work on the first step and ends.
        /// </summary>
        IEnumerator DelayedLogin()
        {
            LoginSession();
            yield break;
        }

        /// <summary>
        /// Shown when a stored Facebook record's user id differs from the Facebook user currently
        /// signed in.
        /// </summary>
        public void ShowFacebookUsersDontMatch()
        {
            Logger.Log("Facebook Users Don't Match", GameLoggerLevel.AUTHENTICATION);

            NativeUtil.CreateNativeDialog(
                Localization.Get(USERS_DONT_MATCH_TITLE_KEY),
                Localization.Get(USERS_DONT_MATCH_MESSAGE_KEY),
                Localization.Get(USERS_DONT_MATCH_YES_KEY),
                Localization.Get(USERS_DONT_MATCH_NO_KEY),
                OnFacebookUsersDontMatchClose
            );
        }

        void OnFacebookUsersDontMatchClose(NativeDialogResult result)
        {
            // OK continues with a Turbo login through Facebook; any other result shows the
            // FB_COLLISION message and reports failure once it is dismissed.
            bool continueClicked = result == NativeDialogResult.OK;
            if (continueClicked)
            {
                turboAuthProvider.Login(TurboLoginType.FACEBOOK, true);
            }
            else
            {
                // Both the Facebook path and the platform path below report failure after the
                // message.
                ShowErrorMessage(NativePopupType.FB_COLLISION, () =>
                {
                    LoginFail();
                });
            }
        }

        /// <summary>
        /// Platform counterpart of ShowFacebookUsersDontMatch, reusing the same localized text but
        /// routing the answer to the platform handler.
        /// </summary>
        public void ShowPlatformUsersDontMatch()
        {
            Logger.Log("Platform Users Don't Match", GameLoggerLevel.AUTHENTICATION);

            NativeUtil.CreateNativeDialog(
                Localization.Get(USERS_DONT_MATCH_TITLE_KEY),
                Localization.Get(USERS_DONT_MATCH_MESSAGE_KEY),
                Localization.Get(USERS_DONT_MATCH_YES_KEY),
                Localization.Get(USERS_DONT_MATCH_NO_KEY),
                OnPlatformUsersDontMatchClose
            );
        }

        void OnPlatformUsersDontMatchClose(NativeDialogResult result)
        {
            bool continueClicked = result == NativeDialogResult.OK;
            if(continueClicked)
            {
                turboAuthProvider.Login(TurboLoginType.PLATFORM, true);
            }
            else
            {
                ShowErrorMessage(NativePopupType.PLATFORM_COLLISION, () =>
                {
                    LoginFail();
                });
            }
        }

        public void ShowAccountExists()
        {
            Logger.Log("Account Exists", GameLoggerLevel.AUTHENTICATION);

            NativeUtil.CreateNativeDialog(
                Localization.Get(ACCOUNT_EXISTS_TITLE_KEY),
                Localization.Get(ACCOUNT_EXISTS_MESSAGE_KEY),
                Localization.Get(ACCOUNT_EXISTS_YES_KEY),
                Localization.Get(ACCOUNT_EXISTS_NO_KEY),
                onIOSAccountExistsClose
            );
        }

        /// <summary>
        /// Converts the native dialog result to a bool; only OK counts as continue.
        /// </summary>
        void onIOSAccountExistsClose(NativeDialogResult result)
        {
            bool continueClicked = result == NativeDialogResult.OK;
            onAccountExistsClose(continueClicked);
        }

        /// <summary>
        /// Continuing accepts the existing account as logged in with an empty response; declining
        /// starts a fresh device login.
        /// </summary>
        void onAccountExistsClose(bool continueClicked)
        {
            if(continueClicked)
            {
                LoginSuccess();
            }
            else
            {
                turboAuthProvider.Login(TurboLoginType.DEVICE, true);
            }
        }

        /// <summary>
        /// One-button message. The callback runs when it is dismissed and may be null.
        /// </summary>
        public void ShowErrorMessage(NativePopupType error, Action callback = null)
        {
            Logger.Log(error.message, GameLoggerLevel.AUTHENTICATION);
            
            NativeUtil.CreateNativeMessage(
                error.title,
                error.message,
                error.ok,
                callback);
        }

        /// <summary>
        /// Two-button dialog that takes its OK and cancel labels from the popup type; the callback
        /// receives the button that was pressed.
        /// </summary>
        public void ShowErrorDialog(NativePopupType error, Action<NativeDialogResult> callback)
        {
            Logger.Log(error.message, GameLoggerLevel.AUTHENTICATION);

            NativeUtil.CreateNativeDialog(
                error.title,
                error.message,
                error.ok,
                error.cancel,
                callback);
        }
    }
}
