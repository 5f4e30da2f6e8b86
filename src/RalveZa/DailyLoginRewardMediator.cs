/*
 * Listens through ListenerMediator's registration to the view's dismiss detectable, and a click
 * there pops the top modal view from the navigation service.
 */
namespace RalveZa
{
    /// <summary>
    /// Closes the daily login rewards screen when dismissed.
    /// </summary>
    public class DailyLoginRewardMediator : ListenerMediator
    {
        [Inject]
        public DailyLoginRewardView view { get; set; }

        [Inject]
        public INavigationService navigationService { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            // Registered in RegisterListeners after the base, so the listener follows the
            // mediator's lifetime.
            RegisterListener<InputDetectable>(view.dismissInputDetectable.inputClickSignal, OnDismiss);
        }

        private void OnDismiss(InputDetectable input)
        {
            navigationService.PopModalView();
        }
    }
}
