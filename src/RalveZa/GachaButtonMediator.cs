/*
 * Opens the gacha screen from the view's button, but only outside a match.
 */
namespace RalveZa
{
    /// <summary>
    /// A click opens the gacha screen (ShowGachaOpenSignal), outside of a match.
    /// </summary>
    public class GachaButtonMediator : ListenerMediator
    {
        [Inject]
        public GachaButtonView view { get; set; }

        [Inject]
        public ShowGachaOpenSignal showGachaOpenSignal { get; set; }

        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener<BasicButtonView>(view.button.onClickedSignal, OnButtonClicked);
        }

        private void OnButtonClicked(BasicButtonView button)
        {
            // A click while currentMatch is set is dropped without any feedback, and only with no
            // current match is the open signal dispatched.
            if (currentMatchService.currentMatch == null)
            {
                showGachaOpenSignal.Dispatch();
            }
        }
    }
}
