/*
 * Fills an achievement cell from an AchievementVO: name, description, tier label, a texture loaded
 * by group id, and a progress bar with a completed/required count. Progress of 1 or more switches
 * the cell to its collect state. Reward records from a product response are shown on both reward
 * views.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime;

using strange.extensions.mediation.impl;


namespace RalveZa
{
	public class NewAchievementsCellView : View
	{
		public LocalizedLabel achievementName;
		public LocalizedLabel achievementDescription;
		public InputDetectable collectButton;
		public LocalizedLabel collectButtonLabel;
		public UITexture achievementTexture;
		public LocalizedLabel tierLabel;
		public List<LocalizedLabel> rewardLabels;
		public UISlider progressSlider;
		public LocalizedLabel progressSliderLabel;
		public GameObject rewardInfo;
		public RewardView rewardInfoReward;
		public GameObject collectButtonParent;
		public RewardView rewardCollectReward;
		public GameObject trailSource;

		public AchievementVO associatedAchievementVo;
		
		public void InitWithAchievementVO(AchievementVO vo, float progress, int totalCompleted = 0, int totalRequired = 0)
		{
			associatedAchievementVo = vo;

			achievementName.SetLabel(vo.name);
			achievementDescription.SetLabel(vo.description);

			// Tiers 2, 3 and 4 map to silver, gold and platinum; any other tier shows bronze.
			string tierName = Localization.Get("BRONZE");

			if (associatedAchievementVo.tier == 2) tierName = Localization.Get("SILVER");
			if (associatedAchievementVo.tier == 3) tierName = Localization.Get("GOLD");
			if (associatedAchievementVo.tier == 4) tierName = Localization.Get("PLATINUM");

			achievementTexture.mainTexture = Resources.Load<Texture2D>("UI/achievements/" + vo.group_id);

			tierLabel.SetLabel(tierName);

			// Clamped above only, so 1.3 becomes 1.0 and counts as ready, while 0.99 does not.
			if (progress > 1.0f)
				progress = 1.0f;

			progressSlider.value = progress;
			// The counts default to 0, giving "0/0".
			progressSliderLabel.SetLabel("{0}/{1}", totalCompleted, totalRequired);

			SetReadyToCollect(progress >= 1.0f);
		}

		private void SetReadyToCollect(bool ready)
		{
			if (ready)
			{
				// Readiness replaces the tier name.
				tierLabel.SetLabel("ACHIEVEMENT_COMPLETE");
			}

			// Exactly one of the collect button and the reward info is visible.
			collectButtonParent.SetActive(ready);
			rewardInfo.SetActive(!ready);
		}

		public void OnRewardReceived(GetProductEntryResponseVO productResponse, bool success)
		{
			if (!success || productResponse == null || productResponse.items == null)
				return;
			foreach (var entryVo in productResponse.items)
			{
				foreach (var record in entryVo.product_records)
				{
					// Each record overwrites the previous one, so both views end up showing the
					// last record of the last item.
					rewardInfoReward.SetRewardRecord(record);
					rewardCollectReward.SetRewardRecord(record);
				}
			}
		}
	}
}
