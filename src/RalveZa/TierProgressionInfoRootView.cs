/*
 * Creates a single reward view from the prefab as a child on first use and reuses it afterwards.
 * Each UpdateValues clears its units, passes the new tier data, shows the view and marks it dirty
 * so its next Update redraws, then returns it to the caller.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class TierProgressionInfoRootView : View
	{
		public UnityEngine.GameObject progressionInfoPrefab;
		public TierProgressionRewardView progressionRewardView;

		public TierProgressionRewardView UpdateValues(TierVO tierVo, long tierLevel, bool isPromotion) {
			if (progressionRewardView == null) {
				AddProgressionRewardView();
			}
			progressionRewardView.ClearUnits();
			progressionRewardView.UpdateValues(tierVo, tierLevel, isPromotion);
			progressionRewardView.gameObject.SetActive(true);
			progressionRewardView.isDirty = true;

			return progressionRewardView;
		}

		private void AddProgressionRewardView()
		{
			GameObject childGo = NGUITools.AddChild (gameObject, progressionInfoPrefab.gameObject);
			progressionRewardView = childGo.GetComponent<TierProgressionRewardView> ();
		}
	}
}
