/*
 * Per-rarity UI colours keyed by rarityId. It is marked Serializable so Unity can store it inside
 * RarityLibraryBundle's list.
 */
using UnityEngine;

namespace RalveZa
{
	[System.Serializable]
	public class RarityVO
	{
		public RarityVO() {}
		public string rarityId;
        public Color uiTintColor;
        public Color uiDarkTintColor;
        public Color uiTextTintColor;
        public Color uiUpgradeableGlowTintColor;
        public Color uiUpgradeableMainTintColor;
        public Color uiSkyTintColor;
	}
}
