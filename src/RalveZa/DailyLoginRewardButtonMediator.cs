/*
 * Listens for clicks on the view's button and pushes the daily login rewards as a modal view;
 * registration goes through the base mediator's RegisterListener.
 */
namespace RalveZa
{
    /// <summary>
    /// A click opens the daily login rewards over the current screen.
    /// </summary>
    public class DailyLoginRewardButtonMediator : ListenerMediator
    {
        [Inject]
        public DailyLoginRewardButtonView view { get; set; }

        [Inject]
        public INavigationService navigationService { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            // The view's button field must be set before listeners are registered, since reading
            // its onClickedSignal through a null button would throw here.
            RegisterListener<BasicButtonView>(view.button.onClickedSignal, OnButtonClicked);
        }

        private void OnButtonClicked(BasicButtonView button)
        {
            navigationService.PushModalView(ViewId.DAILY_LOGIN_REWARDS);
        }
    }
}
