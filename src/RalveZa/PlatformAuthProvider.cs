/*
 * Drives Google Play sign-in through a state machine with logged-out, logging-in and logged-in
 * states, and links the signed-in player to the Turbo account. Init starts the machine only when
 * GameProperties.loginUsePlatformLogin is set, so IsActive reports whether platform login is
 * enabled. Login moves the machine to logging in and adds a transition listener. The next
 * transition to logged in or logged out removes that listener, stores the player id and name, runs
 * any pending AttemptLastSuccessfulLogin check, then links or logs in. The blackboard's
 * loginAttempted flag blocks Login until a logout resets it.
 */
using System;

namespace RalveZa
{
    public class PlatformAuthProvider : IPlatformAuthProvider, IAuthProvider
    {
        [Inject]
        public IAuthService authService { get; set; }
        
        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public ITurboAuthProvider turboAuthProvider { get; set; }

        [Inject(GameSceneInjection.MAIN_INJECTION_BINDER)]
        public strange.extensions.injector.api.ICrossContextInjectionBinder injectionBinder { get; set; }
 
        [Inject]
        public PlatformLoginStateChangedSignal platformLoginStateChangedSignal { get; set; }

        IStateMachine<PlatformAuthBlackboard> platformAuthStateMachine;
        /// <summary>
        /// One-shot check set by AttemptLastSuccessfulLogin while a login is in progress; run and
        /// cleared in OnPlatformLoginComplete.
        /// </summary>
        Action platformLoginCompleteAction;

        public void Init()
        {
            platformAuthStateMachine = new GameStateMachine<PlatformAuthBlackboard>();
            injectionBinder.injector.Inject(platformAuthStateMachine);
            
            PlatformAuthBlackboard blackboard = new PlatformAuthBlackboard();

            // Create states
            platformAuthStateMachine.Clear();
            platformAuthStateMachine.data = blackboard;
            platformAuthStateMachine.AddState<PlatformLoggedOutState>(blackboard);
            platformAuthStateMachine.AddState<PlatformLoggedInState>(blackboard);            

            platformAuthStateMachine.AddState<PlatformLoggingInState>(blackboard);

            platformAuthStateMachine.SetInitialState<PlatformLoggedOutState>();

            // Without this flag the machine never runs, so IsActive stays false and AuthService
            // skips platform login.
            if (GameProperties.loginUsePlatformLogin)
            {
                platformAuthStateMachine.Start();
            }
        }

        public bool IsActive()
        {
            return platformAuthStateMachine.isRunning;
        }

        public bool IsLoggingIn()
        {
            return platformAuthStateMachine.currentState is PlatformLoggingInState;
        }

        public bool IsLoggedIn()
        {
            return platformAuthStateMachine.currentState is PlatformLoggedInState;
        }

        public bool IsLoggedOut()
        {
            return platformAuthStateMachine.currentState is PlatformLoggedOutState;
        }

        void AddListeners()
        {
            platformAuthStateMachine.stateTransitionCompleteSignal.AddListener(OnPlatformAuthStateTransition);
        }

        void RemoveListeners()
        {
            platformAuthStateMachine.stateTransitionCompleteSignal.RemoveListener(OnPlatformAuthStateTransition);
        }

        /// <summary>
        /// Exits with a log when there is no stored platform token or when the Turbo provider
        /// cannot yet change linked providers.
        /// </summary>
        public void Logout()
        {
            if (userModel.platformAccessTokenExists == false)
            {
                Logger.Log("Platform Logout - platform token does not exist, exiting logout", GameLoggerLevel.AUTHENTICATION);
                return;
            }

            if (turboAuthProvider.AssociateAuthProviderReady() == false)
            {
                Logger.Log("Platform Login - user trying to log out, but platform provider is not ready yet.", GameLoggerLevel.AUTHENTICATION);
                return;
            }

            turboAuthProvider.UnassociateAuthProvider(TurboLoginType.PLATFORM, OnUnassociateAuthProviderComplete);
        }

        void OnUnassociateAuthProviderComplete(bool success, LoginResponseVO response)
        {
            // Besides success, the server answers "no_platform_associated" and
            // "provider_id_mismatch" are treated as already unlinked, so the local sign-in is
            // still torn down. Resetting loginAttempted lets Login run again afterwards.
            if (success || response.return_code == "no_platform_associated" || response.return_code == "provider_id_mismatch")
            {
                SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Disconnect();
                Logger.Log("Unassociating all platform tokens from account", null);
                userModel.DeletePlatformAccessToken();
                platformAuthStateMachine.data.loginAttempted = false;
                platformAuthStateMachine.ChangeState<PlatformLoggedOutState>();
                platformLoginStateChangedSignal.Dispatch();
            }
        }

        /// <summary>
        /// Three guards apply: the machine must be logged out, no earlier attempt may be recorded
        /// in the blackboard, and a logged-in Turbo account must be ready to link a provider. Each
        /// refusal is logged with the current player name.
        /// </summary>
        public void Login()
        {
            if (IsLoggedOut() == false)
            {
                Logger.Log("Platform Login - user is not logged out, logged in as: " + GetUserName(), GameLoggerLevel.AUTHENTICATION);
                return;
            }

            if (platformAuthStateMachine.data.loginAttempted)
            {
                Logger.Log("Platform Login - login already attempted and logged in as: " + GetUserName(), GameLoggerLevel.AUTHENTICATION);
                return;
            }

            if(turboAuthProvider.IsLoggedIn())
            {
                if(!turboAuthProvider.AssociateAuthProviderReady())
                {
                    Logger.Log("Platform Login - user is logged in, but platform provider is not ready yet. Logged in as: " + GetUserName(), GameLoggerLevel.AUTHENTICATION);
                    return;
                }
            }

            // The listener must be attached before the state change so the completing transition
            // reaches OnPlatformLoginComplete.
            AddListeners();

            Logger.Log("Platform Login", GameLoggerLevel.AUTHENTICATION);

            platformAuthStateMachine.ChangeState<PlatformLoggingInState>();
        }

        /// <summary>
        /// If a login is in progress the check is deferred until it completes; otherwise it runs
        /// now against the current state. The stored player id must equal the record's id to
        /// continue a Turbo platform login. A different id opens the mismatch dialog, and a state
        /// other than logged in hands control back to AuthService for the next stored record.
        /// </summary>
        public void AttemptLastSuccessfulLogin(LoginRecordVO currentLoginRecord)
        {
            Action runnable = () =>
            {
                if (platformAuthStateMachine.currentState is PlatformLoggedInState)
                {
                    if (userModel.platformAccessToken == currentLoginRecord.id)
                    {
                        turboAuthProvider.Login(TurboLoginType.PLATFORM, false);
                    }
                    else
                    {
                        authService.ShowPlatformUsersDontMatch();
                    }
                }
                else
                {
                    authService.AttemptLastSuccessfulLogin();
                }
            };

            if (platformAuthStateMachine.currentState is PlatformLoggingInState)
            {
                platformLoginCompleteAction = runnable;
            }
            else
            {
                runnable();
            }
        }

        void OnPlatformAuthStateTransition(StateTransitionData data)
        {
            // Only transitions into logged in or logged out end a login; entering logging in is
            // logged and otherwise ignored.
            Logger.Log("Platform State: To: " + data.toState.id + " From: " + data.fromState.id, GameLoggerLevel.AUTHENTICATION);

            if (data.toState is PlatformLoggedInState)
            {
                OnPlatformLoginComplete(true);
            }
            else if (data.toState is PlatformLoggedOutState)
            {
                OnPlatformLoginComplete(false);
            }
        }

        void OnPlatformLoginComplete(bool loggedIn)
        {
            Logger.Log("Platform Login Complete: Logged In: " + loggedIn, GameLoggerLevel.AUTHENTICATION);

            RemoveListeners();

            // The token and name are stored before the pending check runs, so its id comparison
            // sees the player who just signed in.
            if (loggedIn)
            {
                userModel.platformAccessToken = GeAccessToken();
                userModel.platformUsername = GetUserName();
            }

            if (platformLoginCompleteAction != null)
            {
                platformLoginCompleteAction.Invoke();
            }
            platformLoginCompleteAction = null;

            if (loggedIn)
            {
                // An existing Turbo account gets the platform linked; without one, a Turbo login
                // through the platform starts.
                if (userModel.loggedIn)
                {
                    turboAuthProvider.AssociateAuthProvider(TurboLoginType.PLATFORM);
                }
                else
                {
                    turboAuthProvider.Login(TurboLoginType.PLATFORM, true);
                    platformLoginStateChangedSignal.Dispatch();
                }
            }
            else
            {
                // A failed platform sign-in with no account falls back to a device login.
                if (userModel.loggedIn == false)
                {
                    turboAuthProvider.Login(TurboLoginType.DEVICE, true);
                }
            }
        }

        /// <summary>
        /// Null when Google Play has no current player.
        /// </summary>
        public string GetUserName()
        {
            return SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player != null ? SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player.name : null;
        }

        /// <summary>
        /// Uses the Google Play player id as the stored platform token, or null unless the machine
        /// is logged in.
        /// </summary>
        private string GeAccessToken()
        {
            string accessToken = null;
            accessToken = IsLoggedIn() ? SA.Common.Pattern.Singleton<GooglePlayManager>.instance.player.playerId : null;

            return accessToken;
        }

        /// <summary>
        /// Exposes the blackboard flag that blocks further Login calls.
        /// </summary>
        public bool LoginAttempted()
        {
            return platformAuthStateMachine.data.loginAttempted;
        }
    }
}
