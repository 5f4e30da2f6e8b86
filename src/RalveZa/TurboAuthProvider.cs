using System;

namespace RalveZa
{
    /// <summary>
    /// Signs in to the game's own account service (Turbo) through its state machine: a login
    /// with the session token, the device or another provider's token, and the linking and
    /// unlinking of the other providers to the account. A login's outcome goes to the auth
    /// service; a link's is told by AssociateLoginCompleteSignal.
    /// </summary>
    public class TurboAuthProvider : ITurboAuthProvider
    {
        [Inject]
        public IAuthService authService { get; set; }

        [Inject(GameSceneInjection.MAIN_INJECTION_BINDER)]
        public strange.extensions.injector.api.ICrossContextInjectionBinder injectionBinder { get; set; }

        IStateMachine<TurboAuthBlackboard> turboAuthStateMachine;
        Action<bool, LoginResponseVO> unassociateCompleteAction;

        public void Init()
        {
            turboAuthStateMachine = new GameStateMachine<TurboAuthBlackboard>();
            injectionBinder.injector.Inject(turboAuthStateMachine);

            TurboAuthBlackboard blackboard = new TurboAuthBlackboard();

            turboAuthStateMachine.Clear();
            turboAuthStateMachine.data = blackboard;
            turboAuthStateMachine.AddState<TurboLoggedOutState>(blackboard);
            turboAuthStateMachine.AddState<TurboLoggingInState>(blackboard);
            turboAuthStateMachine.AddState<TurboLoggedInState>(blackboard);
            turboAuthStateMachine.AddState<TurboLoggingOutState>(blackboard);

            // The machine starts with the first login, so that nobody is logged out before
            // anyone logged in.
            turboAuthStateMachine.SetInitialState<TurboLoggingInState>();
            turboAuthStateMachine.stateTransitionCompleteSignal.AddListener(OnTurboAuthStateTransition);
        }

        public bool IsActive()
        {
            return turboAuthStateMachine.isRunning;
        }

        public bool IsLoggingIn()
        {
            return turboAuthStateMachine.currentState is TurboLoggingInState;
        }

        public bool IsLoggedIn()
        {
            return turboAuthStateMachine.currentState is TurboLoggedInState;
        }

        public bool IsLoggedOut()
        {
            return turboAuthStateMachine.currentState is TurboLoggedOutState;
        }

        public void Logout()
        {
            turboAuthStateMachine.ChangeState<TurboLoggingOutState>();
            turboAuthStateMachine.ChangeState<TurboLoggedOutState>();
        }

        public void Login(TurboLoginType loginType, bool autocreateAccount)
        {
            TurboAuthBlackboard data = turboAuthStateMachine.data;
            data.providerType = loginType;
            data.autocreateAccount = autocreateAccount;
            data.associateProvider = false;
            data.unassociateProvider = false;
            LogIn();
        }

        /// <summary>
        /// A provider is linked to the account that is logged in, once no login is under way.
        /// </summary>
        public bool AssociateAuthProviderReady()
        {
            return IsLoggedIn();
        }

        public void AssociateAuthProvider(TurboLoginType providerType)
        {
            TurboAuthBlackboard data = turboAuthStateMachine.data;
            data.providerType = providerType;
            data.associateProvider = true;
            data.unassociateProvider = false;
            LogIn();
        }

        public void UnassociateAuthProvider(TurboLoginType providerType, Action<bool, LoginResponseVO> callback)
        {
            TurboAuthBlackboard data = turboAuthStateMachine.data;
            data.providerType = providerType;
            data.associateProvider = false;
            data.unassociateProvider = true;
            unassociateCompleteAction = callback;
            LogIn();
        }

        void LogIn()
        {
            turboAuthStateMachine.data.attemptsCount++;
            if (turboAuthStateMachine.isRunning)
            {
                turboAuthStateMachine.ChangeState<TurboLoggingInState>();
            }
            else
            {
                turboAuthStateMachine.Start();
            }
        }

        void OnTurboAuthStateTransition(StateTransitionData transition)
        {
            // Only the end of a login, a link or an unlink is reported.
            bool loggedIn = transition.toState is TurboLoggedInState;
            if (!(transition.fromState is TurboLoggingInState) || !loggedIn && !(transition.toState is TurboLoggedOutState))
            {
                return;
            }

            TurboAuthBlackboard data = turboAuthStateMachine.data;
            if (data.unassociateProvider)
            {
                data.unassociateProvider = false;
                Action<bool, LoginResponseVO> callback = unassociateCompleteAction;
                unassociateCompleteAction = null;
                if (callback != null)
                {
                    callback(loggedIn, data.responseVO);
                }
            }
            else if (data.associateProvider)
            {
                data.associateProvider = false;
            }
            else
            {
                data.attemptsCount = 0;
                if (loggedIn)
                {
                    authService.LoginSuccess(data.responseVO);
                }
                else
                {
                    authService.LoginFail(data.responseVO);
                }
            }
        }
    }
}
