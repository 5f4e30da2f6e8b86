/*
 * Builds and refreshes the login calendar screen. RefreshInternal rebuilds the day grid from the
 * calendar service's login achievements, sets the season and next-reward timers and marks which
 * day is claimed or claimable. It runs when configuration is ready, on the refresh signal and when
 * the prize timer expires. Redeem buttons request a reward from the calendar service, and the
 * claim response drives the reward or gacha reveal screens. The isRefreshing flag stops
 * overlapping rebuilds, and isInitialized makes only the first rebuild wait a frame for calendar
 * data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using RalveZa;
using UnityEngine;

namespace RalveZa
{
    public class LoginCalendarMediator : ListenerMediator
    {

        /// <summary>
        /// Uses the main injection binder so that day entries created at runtime get their
        /// dependencies injected.
        /// </summary>
        [Inject(GameSceneInjection.MAIN_INJECTION_BINDER)]
        public ICrossContextInjectionBinder injectionBinder { get; set; }

        [Inject]
        public LoginCalendarView view { get; set; }

        [Inject]
        public IServerTimeService serverTimeService { get; set; }

        [Inject]
        public IInventoryService inventoryService { get; set; }

        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public IRewardsService rewardsService { get; set; }

        [Inject]
        public ILoginCalendarService loginCalendarService { get; set; }

        [Inject]
        public ITravelTrailsService trailsService { get; set; }

        [Inject]
        public ClaimAchievementResponseSignal claimAchievementResponseSignal { get; set; }

        [Inject]
        public ShowRewardScreenSignal showRewardScreenSignal { get; set; }

        [Inject]
        public ShowGachaCardRevealSignal showGachaCardRevealSignal { get; set; }

        [Inject]
        public LeaderboardCalendarResetSignal leaderboardCalendarResetSignal { get; set; }

        [Inject]
        public LeaderboardRefreshCalendarSignal leaderboardRefreshCalendarSignal { get; set; }

        [Inject]
        public IProductCatalogDataProvider productCatalog { get; set; }

        [Inject]
        public ShowConfirmDialogSignal showConfirmDialogSignal { get; set; }

        /// <summary>
        /// Set while RefreshInternal is running; a refresh requested in the meantime is dropped
        /// rather than queued.
        /// </summary>
        private bool isRefreshing = false;
        private bool isInitialized = false;

        #region Monobehaviour Methods

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener(claimAchievementResponseSignal, OnAchievementClaimed);
            RegisterListener(leaderboardRefreshCalendarSignal, Refresh);
            RegisterListener(view.seasonRewardInfoButton.onClickedSignal, OnSeasonRewardInfoClicked);
        }

        protected override void OnConfigReady()
        {
            base.OnConfigReady();
            // Reset so the initial rebuild is never skipped by the guard.
            isRefreshing = false;
            StartCoroutine(RefreshInternal());
        }

        private void Refresh()
        {
            StartCoroutine(RefreshInternal());
        }

        private void RefreshWithDelay()
        {
            StartCoroutine(RefreshWithDelayCoroutine());
        }

        private IEnumerator RefreshWithDelayCoroutine()
        {
            // Waits half a second, then runs the rebuild inside this coroutine, still subject to
            // the isRefreshing guard.
            yield return new WaitForSeconds(0.5f);
            yield return RefreshInternal();
        }

        private void OnPrizeTimerExpired() 
        {
            Refresh();
        }
        

        private IEnumerator RefreshInternal()
        {
            // Both exit paths below clear isRefreshing; if either did not, every later refresh
            // would be ignored.
            if (isRefreshing)
            {
                yield break;
            }
            isRefreshing = true;
            
            // Wait for our calendar data to try and initialize, only for the first time this is called
            if (!isInitialized)
            {
                yield return null;
            }

            //MAKE SURE TO CLEAR OUT INSTANTIATED UI ELEMENTS BEFORE RESETTING

            GameObjectUtil.DestroyAllChildren(view.dayGrid.transform);
            view.errorContentView.SetActive(false);

            // The error panel was hidden above and is shown again only when the service is
            // initialized but has no active season, so a service that is not yet initialized shows
            // neither panel.
            if (!loginCalendarService.HasActiveSeasons())
            {
                view.contentView.SetActive(false);
                if (loginCalendarService.IsInitialized())
                {
                    view.errorContentView.SetActive(true);
                }
                isRefreshing = false;
                yield break;
            }
            view.contentView.SetActive(true);

            //Set Up Timers
            long timeLeft = loginCalendarService.TimeLeftInCurrentSeason();
            // The season timer starts one frame later and fires OnTimerExpire, which dispatches
            // the calendar reset signal.
            StartCoroutine(SetSeasonTimerAfterAFrame(timeLeft, OnTimerExpire));

            // Two seconds (2000 ms) are added to the timer so the refresh on expiry happens after
            // the reward is claimable; with no time left the prize-available label shows instead
            // of the timer.
            long timeUntilNextPrize = loginCalendarService.TimeUntilNextReward();
            view.nextRewardTimer.gameObject.SetActive(timeUntilNextPrize > 0);
            view.prizeAvailableLabel.gameObject.SetActive(timeUntilNextPrize <= 0);
            if (timeUntilNextPrize > 0)
            {
                view.nextRewardTimer.SetTimer(timeUntilNextPrize + 2000L, OnPrizeTimerExpired, TimerFrequency.Seconds);
            }

            AchievementVO[] loginAchievements = loginCalendarService.LoginAchievements().ToArray();
            // Each achievement becomes one day entry, in order; index i is shown as day i + 1, so
            // the first achievement is labelled 1.
            for (int i = 0; i < loginAchievements.Length; i++)
            {
                // Declared inside the loop, so each reward callback below captures its own entry
                // rather than the last one created.
                LoginCalendarEntryView entryView = null;
                GameObject dayEntry = NGUITools.AddChild(view.dayGrid.gameObject, view.dayEntryPrefab.gameObject);
                entryView = dayEntry.GetComponent<LoginCalendarEntryView>();
                injectionBinder.injector.Inject(entryView);

                entryView.dayTitleLabel.SetLabel((i + 1).ToString());

                ProductEntryVO genericProductEntry = null;
                // For achievements tagged generic_reward, the first reward entry id is mapped to a
                // generic product whose id drives the reward lookup; otherwise the first reward
                // entry id is used directly. Either way, reward_entry_ids needs at least one
                // element.
                if (loginAchievements[i].metadata.ContainsKey("generic_reward"))
                {
                    genericProductEntry = loginCalendarService.GetGenericRewardForEntryId(loginAchievements[i].reward_entry_ids[0]);
                }
                
                // Get the rewards
                if (genericProductEntry != null)
                {
                    // SetReward runs when the reward request's promise resolves, not inside this
                    // loop.
                    loginCalendarService.LoginAchievementsRewards(genericProductEntry.id)
                        .Then(rewards => entryView.SetReward(rewards));
                }
                else
                {
                    loginCalendarService.LoginAchievementsRewards(loginAchievements[i].reward_entry_ids[0])
                        .Then(rewards => entryView.SetReward(rewards));
                }

                //Get Redemption Status
                entryView.redeemButton.onClickedSignal.AddListener(OnPrizeRedeemed);
                // Every entry starts non-redeemable through SetRedeemedState; only the id match
                // below turns redemption on.
                entryView.SetRedeemedState(rewardsService.IsClaimedAchievement(loginAchievements[i]));

                //Get ID so we know what to look up when redeeming
                entryView.associatedAchievementId = loginAchievements[i].id;

                //Is the currentachievement for this specific entry already completed?
                AchievementVO readyToRedeemEntry = loginCalendarService.ReadyToClaimLoginAchievement();
                // Only entries whose id equals the ready-to-claim achievement's id become
                // redeemable; a null result leaves every entry non-redeemable.
                if (readyToRedeemEntry != null && loginAchievements[i].id == readyToRedeemEntry.id)
                {
                    entryView.SetRedeemableState(true);
                }
            }
            // Requests a grid layout pass, then waits a frame so the layout is done before
            // UpdateRewards.
            view.dayGrid.repositionNow = true;
            yield return null;

            view.UpdateRewards();

            isRefreshing = false;
            // From here on, refreshes skip the initial one-frame wait.
            isInitialized = true;
        }

        private void OnCallback(DialogResult result)
        {
            Refresh();
        }

        /// <summary>
        /// Waits one frame, then starts the season countdown with 1000 ms added; for example, 60000
        /// ms left becomes a 61000 ms countdown.
        /// </summary>
        private IEnumerator SetSeasonTimerAfterAFrame(long timer, OnTimerExpiration onTimerExpiration)
        {
            yield return null;
            view.seasonEndsTimer.SetTimer(timer + 1000, onTimerExpiration, TimerFrequency.Seconds);
        }

        private void OnTimerExpire()
        {
            leaderboardCalendarResetSignal.Dispatch();
        }

        private void OnPrizeRedeemed(BasicButtonView button)
        {
            // Finds the entry among the clicked button's parents to read the achievement id stored
            // on it during the rebuild.
            LoginCalendarEntryView entryView = button.GetComponentInParent<LoginCalendarEntryView>();
            //Request to claim reward
            loginCalendarService.GetLoginCalendarReward(entryView.associatedAchievementId);
        }
        #endregion

        private void OnAchievementClaimed(ClaimAchievementResponseVO response)
        {
            // Each granted item is handled on its own: gacha-tagged items open the card reveal,
            // while the others update the travel balance and inventory cache and show the reward
            // screen.
            if (response.reward_items.Count > 0)
            {
                foreach (ItemVO grantedItem in response.reward_items)
                {
                    if (grantedItem.tag_ids.Contains(InventoryCategory.GACHA.id))
                    {
                        showGachaCardRevealSignal.Dispatch(grantedItem);
                    }
                    else
                    {
                        trailsService.SetUpdateBalance(response.currency_balance);
                        inventoryService.AddItemToCache(grantedItem);
                        showRewardScreenSignal.Dispatch(grantedItem.template_id, grantedItem.quantity, grantedItem);
                    }
                }
            }
        }

        private void OnSeasonRewardInfoClicked(BasicButtonView button)
        {
            if (view.score != null && view.score.reward_records != null && view.score.reward_records.Count > 0)
            {
                // Only the first reward record is described; with no score or no records, the
                // tooltip is shown instead.
                ProductVO grantedProduct = productCatalog[view.score.reward_records[0].id];
                ConfirmDialogData confirmDialogData = new ConfirmDialogData();
                confirmDialogData.title = grantedProduct.name;
                confirmDialogData.subTitle = " ";
                confirmDialogData.description = grantedProduct.description;
                confirmDialogData.imageId = grantedProduct.image_url;
                confirmDialogData.gachaId = grantedProduct.id;

                showConfirmDialogSignal.Dispatch(confirmDialogData);
            }
            else
            {
                view.seasonRewardToolTip.PlayToolTip("LEADERBOARD_SEASON_REWARDS_TITLE", "LEADERBOARD_SEASON_REWARDS_TITLE");
            }
        }
    }
}
