
/*
 * Enables the rematch button when config is ready. On a click it disables the button and
 * dispatches the rematch signal with the view's match id, ignoring clicks while the view component
 * is disabled.
 */
namespace RalveZa
{
    public class RematchButtonMediator : ListenerMediator
    {
        [Inject] public RematchButtonView view { get; set; }
        [Inject] public RematchMatchSignal rematchMatchSignal { get; set; }

        public RematchButtonMediator ()
        {

        }

        protected override void RegisterListeners()
        {
			base.RegisterListeners();

            RegisterListener<InputDetectable>(view.buttonInput.inputClickSignal, OnRematchButtonClicked);
        }

        protected override void OnConfigReady ()
        {
			base.OnConfigReady();
            view.button.SetButtonEnabled(true);
        }

        private void OnRematchButtonClicked(InputDetectable input)
        {
            if(!view.enabled)
                return;

            // The button stays disabled after a click; only OnConfigReady here turns it back on.
            view.button.SetButtonEnabled(false);
            rematchMatchSignal.Dispatch(view.matchId);
        }
    }
}
