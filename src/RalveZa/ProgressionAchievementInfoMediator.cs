/*
 * Drives the claim button of a progression achievement panel. A click locks UI input and asks the
 * rewards service to claim the view's unit achievement. A separate claim-response signal later
 * unlocks input and then either opens the reward screen or plays the view's reward trails. The
 * waitingForClaim flag links the two paths, so a response that arrives without a pending click is
 * ignored.
 */
using System;


using RalveZa;

namespace RalveZa
{
    public class ProgressionAchievementInfoMediator : ListenerMediator
    {
		/// <summary>
		/// Set on click and cleared by the failure callback or by the matching response; only a
		/// response that finds it set is acted on.
		/// </summary>
		private bool waitingForClaim = false;

        //GUI
        [Inject]
        public ProgressionAchievementInfoView view { get; set; }

        [Inject]
        public IRewardsService achievementService { get; set; }

        [Inject]
        public ClaimAchievementResponseSignal claimAchievementResponseSignal { get; set; }

        [Inject]
        public ShowRewardScreenSignal showRewardScreenSignal { get; set; }

        [Inject]
        public IProductCatalogDataProvider productCatalog { get; set; }

        [Inject]
        public INavigationService navigationService { get; set; }

        protected override void OnConfigReady()
        {
            base.OnConfigReady();
        }
        protected override void RegisterListeners()
        {
            // The claim button is optional; without it only the response listener is registered.
            if(view.claimButton != null)
            {
                RegisterListener<BasicButtonView>(view.claimButton.onClickedSignal, OnClaimAchievementClicked);
            }

			RegisterListener<ClaimAchievementResponseVO>(claimAchievementResponseSignal, OnClaimResponseArrived);

		}

		private void OnClaimAchievementClicked(BasicButtonView button)
		{
			this.waitingForClaim = true;

			view.SetProcessClaimAchievementState();
			view.PrepareRewardTrails();

			// UI input stays disabled until the response signal arrives or the claim fails. On
			// failure the view's state is updated and input is re-enabled.
			this.navigationService.DisableUIInput(EnumBusyType.None, -1);

			this.achievementService.ClaimUnitAchievement(view.unitId)
				.Then(view.UpdateClaimedState)
				.Fail(error =>
				{
					this.navigationService.EnableUIInput();
					this.waitingForClaim = false;
					view.SetFailedState(error);
				});
		}


		private void OnClaimResponseArrived(ClaimAchievementResponseVO vo)
		{
			if (!this.waitingForClaim)
				return;

			this.navigationService.EnableUIInput();
			this.waitingForClaim = false;

			// The first reward item whose catalog entry carries the gacha tag opens the reward
			// screen and returns, so no trails play; items with an empty or unknown template id
			// are passed over.
			foreach (ItemVO rewardItemVO in vo.reward_items)
			{
				if (!string.IsNullOrEmpty(rewardItemVO.template_id) && this.productCatalog.ContainsKey(rewardItemVO.template_id)
					&& this.productCatalog[rewardItemVO.template_id].tag_ids.Contains(InventoryCategory.GACHA.id))
				{
					this.showRewardScreenSignal.Dispatch(string.Empty, 0L, rewardItemVO);
					return;
				}
			}

			view.PlayTrails(vo.currency_balance);
		}
    }
}
