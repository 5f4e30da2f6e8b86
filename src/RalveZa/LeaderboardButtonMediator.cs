/*
 * Runs the leaderboard nav button. When config is ready, and each time the reset-button signal
 * fires, it highlights the button if the leaderboard service reports a prize ready to claim. A
 * click either returns to a leaderboard view already on the stack or pushes one as a modal.
 */
namespace RalveZa {
    public class LeaderboardButtonMediator : ListenerMediator
    {
        [Inject]
        public LeaderboardButtonView view { get; set; }

        [Inject]
        public INavigationService navigationService { get; set; }

        [Inject]
        public ILeaderboardService leaderboardService { get; set; }

        [Inject]
        public LeaderboardResetSignal leaderboardResetSignal { get; set; }

        [Inject]
        public LeaderboardResetButtonSignal leaderboardResetButtonSignal { get; set; }

        [Inject]
        public IRewardsService rewardsService { get; set; }


        protected override void OnConfigReady()
        {
            base.OnConfigReady();

            view.SetPushableState(false);
            SetToActiveIfPrizeReady();
        }

        protected override void RegisterListeners() {
            base.RegisterListeners();

            RegisterListener(leaderboardResetButtonSignal, SetToActiveIfPrizeReady);

            RegisterListener(view.button.onClickedSignal, OnButtonClicked);
        }

        /// <summary>
        /// checks if the player needs to claim a prize and displays a marker on the button if they do
        /// </summary>
        private void SetToActiveIfPrizeReady() {
            if (leaderboardService.IsPrizeReadyToClaim()) {
                view.SetPushableState(true);
            } else {
                view.SetPushableState(false);
            }
        }

        /// <summary>
        /// called when the button is clicked
        /// </summary>
        /// <param name="input">button</param>
        private void OnButtonClicked(BasicButtonView input)
        {
            // If the leaderboard is already on the navigation stack, the stack is popped back to
            // it and its presentable is presented again. Otherwise it is pushed as a new modal
            // view.
            bool alreadyViewing = navigationService.IsViewOnStack(ViewId.LEADERBOARD);

            if (alreadyViewing)
            {
                var navInfo = new UINavigationInfo(UINavigationOperationType.POPTO, ViewId.LEADERBOARD, true);
                navigationService.PerformNavigationOperation<LeaderboardView>(navInfo);
                UIPrefabDataBase.ViewByViewId(ViewId.LEADERBOARD).presentable.PresentView(true, null);
            }
            else
            {
                // The achievement event is tracked only when the leaderboard is pushed, not when
                // returning to one that is already open.
                rewardsService.TrackAchievementEvent("button_leaderboard_clicked");
                navigationService.PushModalView(ViewId.LEADERBOARD);
            }
        }
    }
}
