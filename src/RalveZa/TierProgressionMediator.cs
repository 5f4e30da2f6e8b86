/*
 * Drives the tier progression screen from configuration and user data. When configuration is ready
 * it closes any open more-info window, sets the current tier and cred, and then either plays a
 * promotion, if the rewards service reports a tier change since the last view, or fills the view
 * normally. A promotion passes the last viewed tier and the current pvp tier to the view, then
 * resets the viewed marker and refreshes badges. The zone focus, roadmap card, tier button and
 * claim-response signals each forward to one view call.
 */
using UnityEngine;

namespace RalveZa {
	public class TierProgressionMediator : ListenerMediator
	{
		[Inject]
		public TierProgressionView view { get; set; }

		[Inject]
		public ICredDataProvider credData { get; set; }

		[Inject]
		public IRewardsService rewardsService { get; set; }

		[Inject]
		public IBadgesService badgesService { get; set; }
		[Inject]
		public IUserModel userModel { set; get; }

		[Inject]
		public TierProgressionScreenZoneFocusSignal tierProgressionScreenZoneFocusSignal {get; set;}


		[Inject]
		public UnitCollectionRoadmapViewClickedSignal onUnitCollectionRoadmapViewClickedSignal { get; set; }

		[Inject]
		public TierButtonClickedSignal onTierButtonClickedSignal { get; set; }

		[Inject]
		public ClaimAchievementResponseSignal claimAchievementResponseSignal { get; set; }

		UnitCollectionRoadmapView roadmapView;

		protected override void RegisterListeners ()
		{
			base.RegisterListeners ();
			base.RegisterListener<int> (tierProgressionScreenZoneFocusSignal, OnFocusToZone);
			base.RegisterListener<UnitCollectionRoadmapView> (onUnitCollectionRoadmapViewClickedSignal, OnUnitCollectionRoadmapViewClicked);
			base.RegisterListener<string> (onTierButtonClickedSignal, OnTierButtonClicked);
			base.RegisterListener<ClaimAchievementResponseVO> (claimAchievementResponseSignal, OnAchievementClaimed);
			base.RegisterListener (view.presentableView.onPresenting, OnPresenting);
		}

		private void OnPresenting()
		{
			view.PresentView ();
		}

		protected override void OnConfigReady ()
		{
			base.OnConfigReady ();
			if (view.infoUpgradeWindow.IsMoreInfoOpen ()) {
				view.infoUpgradeWindow.CloseMoreInfo ();
			}
			view.SetCurrentTier(userModel.pvpTier);
			view.SetPlayerCred(userModel.cred);

			// On the promotion path the tier data is assigned directly, without UpdateValues, and
			// the promotion display starts instead.
			if (ShouldShowTierPromotion()) {
				view.progressionData = credData.tierData;
				ShowTierPromotion ();
			} else {
				view.UpdateValues(credData.tierData);
			}
		}

		private bool ShouldShowTierPromotion()
		{
			return rewardsService.HasTierChangedSinceLastView ();
		}

		private void ShowTierPromotion()
		{
			view.ShowTierPromotion ((int)rewardsService.GetLastViewedTier (), (int)userModel.pvpTier);
			rewardsService.ResetTierValueViewed ();
			badgesService.UpdateKnownBadges ();
		}

		private void OnFocusToZone(int zone)
		{
			view.SetCurrentTier (zone);
			view.isDirty = true;
		}

		private void OnUnitCollectionRoadmapViewClicked(UnitCollectionRoadmapView roadmapView)
		{
			view.SetUnitAchievementMoreInfoView (roadmapView.buttonData);
		}

		private void OnTierButtonClicked (string tier)
		{
			view.SetTierView (tier, false);
		}

		private void OnAchievementClaimed (ClaimAchievementResponseVO response)
		{
			view.RefreshCompletion ();
		}

	}
}
