
/*
 * Turns press and release input on the brick button into sound, animation and a tap signal. A
 * press plays a sound effect and the pressed-down animation only while tap animations are enabled.
 * A release always dispatches the tapped signal and plays the release animation, whatever that
 * flag says.
 */
namespace RalveZa
{
    public class BrickButtonMediator : ListenerMediator
    {
		[Inject] public BrickButtonView view { get; set; }
        [Inject] public IAudioService audioService { get; set; }

        [Inject] public BrickTappedSignal brickTappedSignal { get; set; }

        public BrickButtonMediator()
        {
        }

		protected override void RegisterListeners()
		{
			base.RegisterListeners();

            RegisterListener<InputDetectable>(view.button.inputDownSignal, OnBrickPressed);
            RegisterListener<InputDetectable>(view.button.inputReleaseSignal, OnBrickPressReleased);
		}

        /// <summary>
        /// Static, so the audio info looked up on the first enabled press is cached and shared by
        /// every instance of this mediator.
        /// </summary>
        private static AudioInfoVO audioInfo;
        private void OnBrickPressed(InputDetectable input)
        {
            if(!view.tapAnimsEnabled)
                return;

            audioService.PlayFX(audioInfo ?? (audioInfo = audioService.GetAudioInfo(-34812375)));

            view.brickModel.PlayPressedDownAnim();
        }

        private void OnBrickPressReleased(InputDetectable input)
        {
            brickTappedSignal.Dispatch();

            view.brickModel.PlayPressReleasedAnim();
        }
    }
}
