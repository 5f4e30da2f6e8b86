/*
 * Fills one claimed-achievement cell with a localized name and description, an icon loaded from
 * Resources by the achievement's group id, and a localized tier label.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	public class ClaimedAchievementsCellView : View
	{
		public UILabel achievementName;
		public UILabel achievementDescription;
		public UITexture achievementTexture;
		public UILabel tierLabel;

		public void InitWithAchievementVO(AchievementVO vo)
		{
			achievementName.GetComponent<LocalizedLabel>().SetLabel(vo.name, new object[0]);
			achievementDescription.GetComponent<LocalizedLabel>().SetLabel(vo.description, new object[0]);

			// The icon path is the folder prefix followed directly by the group id, with no
			// extension, as Resources.Load expects.
			achievementTexture.mainTexture = Resources.Load<Texture2D>("UI/achievements/" + vo.group_id);

			// Bronze is the default. Tier 2 gives silver and tier 3 gives gold; any other value,
			// including 1 or 0, stays bronze.
			string tierString = Localization.Get("BRONZE");
			if(vo.tier == 2)
			{
				tierString = Localization.Get("SILVER");
			}
			if(vo.tier == 3)
			{
				tierString = Localization.Get("GOLD");
			}
			tierLabel.GetComponent<LocalizedLabel>().SetLabel(tierString, new object[0]);
		}
	}
}
