
/*
 * Forwards clicks on the try button as a TryUnitSignal carrying the view's unit, and ignores
 * clicks while the view component is disabled.
 */
namespace RalveZa
{
    public class TryUnitButtonMediator : ListenerMediator
    {
        #region Injections

        [Inject]
        public TryUnitButtonView view { get; set; }

        [Inject]
        public TryUnitSignal tryUnitSignal { get; set; }

        #endregion

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

            RegisterListener(view.button.onClickedSignal, this.OnButtonClicked);
        }

        private void OnButtonClicked(BasicButtonView button)
        {
            if (!view.enabled)
                return;
            // Dispatches whatever unit TryUnitButtonView.Init last stored, or null if Init never
            // ran.
            this.tryUnitSignal.Dispatch(this.view.unit);
        }
    }
}
