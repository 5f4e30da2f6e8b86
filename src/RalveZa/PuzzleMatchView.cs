/*
 * Shows one mission's title, description, strip image and start button. Callers set isLocked and
 * isDone before calling SetTierMission. isLocked swaps the start button for the unavailable
 * marker, and isDone hides the reward cells. associatedMission is a reactive holder that observers
 * can subscribe to.
 */
using System;
using strange.extensions.mediation.impl;
using UniRx;
using UnityEngine;

namespace RalveZa {
	public class PuzzleMatchView : View {
		public BasicButtonView startMatchButton;
		public BundledImageView missionImage;
		public LocalizedLabel title;
		public LocalizedLabel descr;

		[Header("Tier Mission States")]
		public GameObject missionUnavailableGo;   // NOT unlocked in progression yet
		public InputDetectable dismissInputDetectable;

		public RewardWindowView rewards;
		public GameObject rewardCellParent;

		// internal vars
		[NonSerialized]
		public bool isLocked;						// not unlocked in progression
		[NonSerialized]
		public bool isDone;							// beat OR at least Bronze tier
		[NonSerialized]
		public ReactiveProperty<MissionVO> associatedMission = new ReactiveProperty<MissionVO>();


		public void SetTierMission(MissionVO mission, MapTextureItemVO mapTextureItemVO, MissionTextureItemVO missionTextureItemVO) {

			title.SetLabel(mission.name);
			descr.SetLabel(mission.description);

			missionImage.gameObject.SetActive(true);
			// A missing map texture item passes a null texture while the image object stays
			// active.
			missionImage.SetImageTexture(mapTextureItemVO == null ? null : mapTextureItemVO.stripTexture);

			missionUnavailableGo.SetActive(isLocked);
			startMatchButton.gameObject.SetActive(!isLocked);

			rewardCellParent.SetActive(!isDone);
		}
	}
}
