/*
 * Renders one tier button: name, cred entrance cost, completion percentage and a badge counting
 * achievements ready to claim, and keeps the tier for its mediator's click.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class TierProgressionButtonView : View
	{
		public TierVO tierData;
		public BasicButtonView baseButton;
		public LocalizedLabel nameLabel;
		public LocalizedLabel completionPercentageLabel;
		public GameObject credCostGo;
		public LocalizedLabel credCostLabel;
		public BundledImageView image;
		public GameObject selectedGo;
		public GameObject achievementBadgeGo;
		public LocalizedLabel achievementBadgeLabel;

		/// <summary>
		/// When the unlock-all-tiers property is set, SetAvailable is not called here, so the
		/// button keeps its previous greyscale and cost state. Otherwise a tier is available once
		/// the level reaches its tier number; for example, level 3 unlocks tiers 1 to 3.
		/// </summary>
		public void UpdateValues(TierVO tier, long tierLevel, int completionPercent = 50, int readyAchievements = 0)
		{
			tierData = tier;
			nameLabel.SetLabel(tier.name);
			credCostLabel.SetLabel(tier.cred_entrance_requirement.ToString());
			SetComplectionPercentage(completionPercent);
			if (!GameProperties.progressionUnlockAllTiers) {
				SetAvailable( tierLevel >= tier.tier);
			}
			achievementBadgeGo.SetActive(readyAchievements > 0);
			achievementBadgeLabel.SetLabel ("" + readyAchievements);
		}

		public void SetComplectionPercentage(int percent) {
			if (completionPercentageLabel != null) {
				completionPercentageLabel.SetLabel("{0}%", percent.ToString());
				// A zero percentage hides the label instead of showing 0%.
				completionPercentageLabel.gameObject.SetActive( percent > 0);
			}
		}

		public void SetAvailable(bool available)
		{
			image.SetImageToGreyScale(!available);
			credCostGo.SetActive (!available);
		}

		public void SetCurrentZoneActive(bool active)
		{
			if (selectedGo != null) {
				selectedGo.SetActive(active);
			}
		}
	}
}
