
/*
 * Plays the login screen music once configuration is ready and ties the view's processing state to
 * login input and results. The start input dispatches a platform login and marks the view as
 * processing. The second sign-in input only marks it as processing. A failed login clears the
 * flag, and the login process signal sets it directly.
 */
namespace RalveZa
{
    public class LoginLandingMediator : ListenerMediator
    {
        [Inject]
        public LoginLandingView view { get; set; }

        [Inject]
        public LoginSignal loginSignal { get; set; }

        [Inject]
        public LoginFailSignal loginFailSignal { get; set; }

        [Inject]
        public LoginProcessSignal loginProcessSignal { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        protected override void OnConfigReady()
        {
            base.OnConfigReady();

            // The audio is looked up by a numeric key and played at the UI primary music volume.
            AudioInfoVO audioInfo = audioService.GetAudioInfo(-867463475);
            audioService.PlayMusic(audioInfo, GameProperties.audioMusicPrimaryVolumeUI);
        }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener(view.startInputDetectable.inputClickSignal, OnStart);
            RegisterListener(view.facebookSignInInputDetectable.inputClickSignal, OnFacebookSignIn);
            RegisterListener(loginFailSignal, OnLoginFail);
            RegisterListener(loginProcessSignal, OnLoginProcess);
        }

        private void OnStart(InputDetectable input)
        {
            loginSignal.Dispatch(EnumAuthProvider.Platform);
            view.processing = true;
        }

        private void OnFacebookSignIn(InputDetectable input)
        {
            view.processing = true;
        }

        private void OnLoginFail(LoginResponseVO response)
        {
            view.processing = false;
        }

        private void OnLoginProcess(bool enabled)
        {
            view.processing = enabled;
        }
    }
}
