/*
 * Toggles Facebook login from one button. A click dispatches logout when an access token exists
 * and login otherwise, and the view's logged-in or logged-out look is refreshed once the config is
 * ready and on each login state change signal.
 */
namespace RalveZa
{
    /// <summary>
    /// Logs in or out with Facebook as the settings screen does (GameSettingsMediator), and follows
    /// the login state.
    /// </summary>
    public class FacebookButtonMediator : ListenerMediator
    {
        [Inject]
        public FacebookButtonView view { get; set; }

        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public LoginSignal loginSignal { get; set; }

        [Inject]
        public LogoutSignal logoutSignal { get; set; }

        [Inject]
        public FacebookLoginStateChangedSignal facebookLoginStateChangedSignal { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener<BasicButtonView>(view.button.onClickedSignal, OnButtonClicked);
            RegisterListener(facebookLoginStateChangedSignal, OnLoginStateChanged);
        }

        protected override void OnConfigReady()
        {
            base.OnConfigReady();
            // Sets the view's state before any login state change arrives, so it is right from the
            // start.
            OnLoginStateChanged();
        }

        private void OnButtonClicked(BasicButtonView button)
        {
            // The token's presence picks the direction, and the view changes only through
            // OnLoginStateChanged, not here.
            if (userModel.facebookAccessTokenExists)
            {
                logoutSignal.Dispatch(EnumAuthProvider.Facebook);
            }
            else
            {
                loginSignal.Dispatch(EnumAuthProvider.Facebook);
            }
        }

        private void OnLoginStateChanged()
        {
            view.SetLoggedIn(userModel.facebookAccessTokenExists);
        }
    }
}
