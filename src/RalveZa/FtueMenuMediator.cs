/*
 * Forwards each click of the view's button as a GoToFTUESignal and ignores the clicked button
 * itself.
 */
namespace RalveZa
{
    /// <summary>
    /// A click goes back to the tutorial's intro (GoToFTUESignal).
    /// </summary>
    public class FtueMenuMediator : ListenerMediator
    {
        [Inject]
        public FtueMenuView view { get; set; }

        [Inject]
        public GoToFTUESignal goToFTUESignal { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener<BasicButtonView>(view.button.onClickedSignal, OnButtonClicked);
        }

        private void OnButtonClicked(BasicButtonView button)
        {
            goToFTUESignal.Dispatch();
        }
    }
}
