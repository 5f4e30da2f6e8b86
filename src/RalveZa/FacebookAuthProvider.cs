/*
 * Wraps the Facebook SDK login in a state machine with initializing, logged-out, logging-in and
 * logged-in states, and links the resulting Facebook identity to the Turbo account. Init only
 * builds the machine, and the first Login starts it. While the machine is still initializing, the
 * login request is parked and replayed once it leaves that state. Transition listeners are added
 * for each login and removed when the matching transition arrives, and a one-shot completion
 * action lets AttemptLastSuccessfulLogin check the outcome before the token is linked.
 */
using Facebook.Unity;
using System;
using UnityEngine;

namespace RalveZa
{
public class FacebookAuthProvider : IFacebookAuthProvider, IAuthProvider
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
    public FacebookLoginStateChangedSignal facebookLoginStateChangedSignal { get; set; }

    /// <summary>
    /// Built in Init and started lazily by InternalLogin; its blackboard carries the access token
    /// read after login.
    /// </summary>
    IStateMachine<FacebookAuthBlackboard> facebookAuthStateMachine;

    /// <summary>
    /// One-shot callbacks: the first runs when the machine leaves the initializing state, the
    /// second when a login ends in logged in or logged out. Each is cleared after it runs.
    /// </summary>
    Action facebookInitCompleteAction;
    Action facebookLoginCompleteAction;

    public void Init()
    {
        facebookAuthStateMachine = new GameStateMachine<FacebookAuthBlackboard>();
        injectionBinder.injector.Inject(facebookAuthStateMachine);

        FacebookAuthBlackboard blackboard = new FacebookAuthBlackboard();

        // Create states
        facebookAuthStateMachine.Clear();
        facebookAuthStateMachine.data = blackboard;
        facebookAuthStateMachine.AddState<FacebookInitializingState>(blackboard);
        facebookAuthStateMachine.AddState<FacebookLoggedOutState>(blackboard);
        facebookAuthStateMachine.AddState<FacebookLoggedInState>(blackboard);
        facebookAuthStateMachine.AddState<FacebookLoggingInState>(blackboard);

        facebookAuthStateMachine.SetInitialState<FacebookInitializingState>();
    }

    /// <summary>
    /// True once the machine has been started, which happens on the first login attempt rather than
    /// in Init.
    /// </summary>
    public bool IsActive()
    {
        return facebookAuthStateMachine.isRunning;
    }

    public bool IsLoggingIn()
    {
        return facebookAuthStateMachine.currentState is FacebookLoggingInState;
    }

    public bool IsLoggedIn()
    {
        return facebookAuthStateMachine.currentState is FacebookLoggedInState;
    }

    public bool IsLoggedOut()
    {
        return facebookAuthStateMachine.currentState is FacebookLoggedOutState;
    }

    void AddListeners()
    {
        facebookAuthStateMachine.stateTransitionCompleteSignal.AddListener(OnFacebookAuthStateTransition);
    }

    void RemoveListeners()
    {
        facebookAuthStateMachine.stateTransitionCompleteSignal.RemoveListener(OnFacebookAuthStateTransition);
    }

    /// <summary>
    /// Does nothing without a stored Facebook token or while the Turbo provider cannot yet change
    /// linked providers. Otherwise it asks Turbo to unlink Facebook, and local state is cleared
    /// only on success.
    /// </summary>
    public void Logout()
    {
        if (userModel.facebookAccessTokenExists == false)
        {
            return;
        }

        if (turboAuthProvider.AssociateAuthProviderReady() == false)
        {
            return;
        }

        Logger.Log("Facebook Logout", GameLoggerLevel.AUTHENTICATION);

        turboAuthProvider.UnassociateAuthProvider(TurboLoginType.FACEBOOK, OnUnassociateAuthProviderComplete);
    }

    /// <summary>
    /// The local token, state and SDK session are cleared only after the server confirms the
    /// unlink; on failure they stay as they were.
    /// </summary>
    void OnUnassociateAuthProviderComplete(bool success, LoginResponseVO response)
    {
        if (success)
        {
            userModel.DeleteFacebookAccessToken();
            facebookAuthStateMachine.ChangeState<FacebookLoggedOutState>();
            FB.LogOut();
            facebookLoginStateChangedSignal.Dispatch();
        }
    }

    /// <summary>
    /// Accepted only from no state, initializing or logged out, so a login already in progress or
    /// finished is not restarted. When the Turbo account is logged in, the request also needs the
    /// Turbo provider to be ready to link a new provider.
    /// </summary>
    public void Login()
    {
        if ((facebookAuthStateMachine.currentState != null) &&
            (facebookAuthStateMachine.currentState is FacebookInitializingState == false) &&
            (facebookAuthStateMachine.currentState is FacebookLoggedOutState == false))
        {
            return;
        }

        if(turboAuthProvider.IsLoggedIn())
        {
            if(!turboAuthProvider.AssociateAuthProviderReady())
            {
                return;
            }
        }

        InternalLogin();
    }

    void InternalLogin()
    {
        if(facebookAuthStateMachine.isRunning == false)
        {
            facebookAuthStateMachine.Start();
        }

        // While the SDK is still initializing, Login is stored to be called again on leaving that
        // state; that second call passes the guards above and reaches the logging-in change.
        if (facebookAuthStateMachine.currentState is FacebookInitializingState)
        {
            facebookInitCompleteAction = Login;
            AddListeners();
            return;
        }

        if (facebookAuthStateMachine.currentState is FacebookLoggedOutState == false)
        {
            return;
        }

        // The listener is added before the state change so the transition to logged in or logged
        // out is seen.
        AddListeners();

        Logger.Log("Facebook Login", GameLoggerLevel.AUTHENTICATION);

        facebookAuthStateMachine.ChangeState<FacebookLoggingInState>();
    }

    /// <summary>
    /// The outcome check is stored as the completion action after Login returns, and
    /// OnFacebookLoginComplete runs it. It continues with a Turbo Facebook login only if the SDK's
    /// current user id equals the record's id. A different user opens the mismatch dialog, and any
    /// outcome other than logged in shows the FB_CONNECT dialog.
    /// </summary>
    public void AttemptLastSuccessfulLogin(LoginRecordVO currentLoginRecord)
    {
        Action runnable = () =>
        {
            if (facebookAuthStateMachine.currentState is FacebookLoggedInState)
            {
                if (AccessToken.CurrentAccessToken.UserId == currentLoginRecord.id)
                {
                    turboAuthProvider.Login(TurboLoginType.FACEBOOK, false);
                }
                else
                {
                    authService.ShowFacebookUsersDontMatch();
                }
            }
            else
            {
                authService.ShowErrorDialog(NativePopupType.FB_CONNECT, OnFacebookConnectErrorClose);
            }
        };

        Login();
        facebookLoginCompleteAction = runnable;
    }

    void OnFacebookAuthStateTransition(StateTransitionData data)
    {
        // Transitions that lack either end carry nothing to react to.
        if (data.fromState == null || data.toState == null)
        {
            return;
        }

        Logger.Log("Facebook State: To: " + data.toState.id + " From: " + data.fromState.id, GameLoggerLevel.AUTHENTICATION);

        // Leaving the initializing state counts as init finished whatever the target state is, and
        // it runs the parked login once.
        if (data.fromState is FacebookInitializingState)
        {
            RemoveListeners();
            if(facebookInitCompleteAction != null)
            {
                facebookInitCompleteAction.Invoke();
            }
            facebookInitCompleteAction = null;
        }
        else if (data.toState is FacebookLoggedInState)
        {
            OnFacebookLoginComplete(true, data);
        }
        else if (data.toState is FacebookLoggedOutState)
        {
            OnFacebookLoginComplete(false, data);
        }
    }

    /// <summary>
    /// The pending completion action runs before the token is copied to the user model. On success
    /// the token is stored and the user's name fetched; on failure with no logged-in account the
    /// app falls back to a device login.
    /// </summary>
    void OnFacebookLoginComplete(bool loggedIn, StateTransitionData data)
    {
        RemoveListeners();

        Logger.Log("Facebook Login Complete: Logged In: " + loggedIn, GameLoggerLevel.AUTHENTICATION);

        if (facebookLoginCompleteAction != null)
        {
            facebookLoginCompleteAction.Invoke();
        }
        facebookLoginCompleteAction = null;

        if (loggedIn)
        {
            userModel.facebookAccessToken = facebookAuthStateMachine.data.accessToken;
            FB.API("/me?fields=name", HttpMethod.GET, UserInfoCallback);
        }
        else
        {
            if (userModel.loggedIn == false)
            {
                turboAuthProvider.Login(TurboLoginType.DEVICE, true);
            }
        }
    }

    /// <summary>
    /// A failed name lookup is only logged, and linking or login proceeds either way. A logged-in
    /// account gets Facebook linked; otherwise a Turbo login through Facebook starts and the state
    /// change is signalled.
    /// </summary>
    void UserInfoCallback(IResult result)
    {
        if (result != null && result.ResultDictionary != null)
        {
            string userName = null;
            Utilities.TryGetValue(result.ResultDictionary, "name", out userName);
            Logger.Log("Facebook user info: " + (string.IsNullOrEmpty(userName) ? "<name>" : userName), GameLoggerLevel.AUTHENTICATION);
            userModel.facebookUsername = userName;
        }
        else
        {
            Logger.Log("Facebook failed getting user info!", GameLoggerLevel.AUTHENTICATION);
        }

        if (userModel.loggedIn)
        {
            turboAuthProvider.AssociateAuthProvider(TurboLoginType.FACEBOOK);
        }
        else
        {
            turboAuthProvider.Login(TurboLoginType.FACEBOOK, true);
            facebookLoginStateChangedSignal.Dispatch();
        }
    }

    /// <summary>
    /// Cancel reports the failure to the auth service; the other button does nothing here beyond
    /// detaching the listener.
    /// </summary>
    void OnFacebookConnectErrorClose(NativeDialogResult result)
    {
        RemoveListeners();

        if (result == NativeDialogResult.CANCEL)
        {
            authService.LoginFail();
        }
    }

}
}
