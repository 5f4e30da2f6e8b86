/*
 * Shows the reward page for one tier: title, cred requirement, completion percent, a map strip and
 * one card per unlocked unit. The data setters only store values and set isDirty; the rebuild
 * itself runs in Update, which folds several calls into one redraw. On enable, the view
 * re-subscribes the dismiss button and the more-info dismissed signal (after injection has set
 * it), and reapplies the stored data if more than three seconds have passed since the last update.
 * The dismissed signal refreshes achievement info on the existing cards, and in promotion mode
 * each card is prepared and then played one after another.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System;
using strange.extensions.signal.impl;

namespace RalveZa
{
	public class TierProgressionRewardView : View
	{
		/// <summary>
		/// Seconds since the last UpdateValues after which re-enabling the view triggers a rebuild.
		/// </summary>
		private const float REFRESH_TIME_THRESHOLD = 3f;

		public TierVO tierData;
		public bool isDirty = false;

		public LocalizedLabel tierTitleLabel;
        public LocalizedLabel tierComplectionLabel;
        public LocalizedLabel tierRankLabel;
        public LocalizedLabel tierRequirementLabel;
        public LocalizedLabel mapUnlockedLabel;
        public BundledImageView mapTexture;
        public BundledImageView planetTexture;
        public UIWidget mapAnchor;
        public UIScrollView unitScrollView;
		public UIGrid unitContainerGrid;
		public GridSizeBasedOnScreenAspect unitGridSizer;
        public GameObject unitPrefab;
        public LocalizedLabel currentZoneLabel;
        public Transform contentRoot;
		public float contentRootOneRowY;
		public float contentRootMultiRowY;
		public BasicButtonView dismissButton;
		public int multiRowCardHeight = 568;

		public int numUnits = 5;

		private long currentTierLevel = 0;
		private float lastTimeUpdated;
		private bool isPromotion = false;

		[Inject]
		public IEntityUpgradeService entityUpgradeService {get; set;}

		[Inject]
		public IMissionDataProvider missionData {get; set;}

		[Inject]
		public IUnitInventoryService unitInventoryService {set; get;}

		[Inject]
		public IRarityColorService rarityColorService {set; get;}

		[Inject]
		public IMapTextureLibraryService mapTextureLib {set; get;}

		[Inject]
		public IMatchService matchService {set; get;}

		[Inject]
		public IRewardsService rewardsService {set; get;}

		[Inject]
		public UnitCollectionRoadmapViewClickedSignal onUnitCollectionRoadmapViewClickedSignal { get; set; }

		[Inject]
		public UnitMoreInfoWindowDismissedSignal unitMoreInfoWindowDismissedSignal {set; get;}

		public readonly Signal dismissClicked = new Signal();

		private void OnEnable()	{
			// Removing before adding keeps a single listener across repeated enables.
			dismissButton.onClickedSignal.RemoveListener(OnDismissButtonClicked);
			dismissButton.onClickedSignal.AddListener(OnDismissButtonClicked);
			StartCoroutine( SetupSignalListeners() );
			// if visible and there is data and we haven't updated in X seconds
			if (tierData != null && !string.IsNullOrEmpty(tierData.name)) {
				if(Time.time - lastTimeUpdated > REFRESH_TIME_THRESHOLD) {
					UpdateValues(tierData, currentTierLevel);
				}
			}
		}

		private IEnumerator SetupSignalListeners() {
			// The signal can still be null when OnEnable first runs, so this waits one frame at a
			// time until it is set.
			while(unitMoreInfoWindowDismissedSignal == null) {
				yield return null;
			}
			unitMoreInfoWindowDismissedSignal.RemoveListener(RefreshUnitPageAfterMoreInfo);
			unitMoreInfoWindowDismissedSignal.AddListener(RefreshUnitPageAfterMoreInfo);
		}

		private void OnDisable() {
			if(unitMoreInfoWindowDismissedSignal != null) {
				unitMoreInfoWindowDismissedSignal.RemoveListener(RefreshUnitPageAfterMoreInfo);
			}
		}

		private void OnDismissButtonClicked(BasicButtonView button)
		{
			dismissClicked.Dispatch();
		}

		/// <summary>
		/// Only records state. With the 3-second threshold, re-enabling the view 5 seconds after
		/// this call runs it again with the stored tier and level, which also clears isPromotion
		/// because that call uses the default.
		/// </summary>
		public void UpdateValues(TierVO data, long tierLevel, bool isPromotion = false)
		{
			tierData = data;
			currentTierLevel = tierLevel;
			lastTimeUpdated = Time.time;
			this.isPromotion = isPromotion;
			isDirty = true;
		}

		/// <summary>
		/// For example, level 2 with a tier of 3 is locked, and level 3 is unlocked.
		/// </summary>
		public bool IsTierUnlocked() {
			return currentTierLevel >= tierData.tier;
		}

		public void UpdateVisuals() {
			if (tierTitleLabel != null) {
				tierTitleLabel.SetLabel(tierData.name);
			}
			if (tierRequirementLabel != null) {
				tierRequirementLabel.SetLabel(tierData.cred_entrance_requirement.ToString());
                tierRequirementLabel.gameObject.SetActive(tierData.cred_entrance_requirement > 0);
			}

			SetCompletion(rewardsService.GetTierProgress(tierData));
			SetMapData(tierData);
			SetUnitData(tierData);
			RefreshAlignment();
			if (isPromotion) {
				StartCoroutine (PromotionCoroutine ());
			}
		}

		/// <summary>
		/// The map falls back through the first unlocked mission, then the first practice mission,
		/// then the last available mission. Tier 1 always uses the prologue map, and so does a tier
		/// with none of these missions.
		/// </summary>
		public void SetMapData(TierVO tierData) {
			bool hasUnlockedMissions = !string.IsNullOrEmpty(tierData.unlocked_mission_ids) && missionData.ContainsKey(tierData.unlocked_mission_ids);
			string mapToShow = "prologue"; // this has to be safe for all cases
			if(tierData.tier == 1) {
				// prologue is already set
			} else if (tierData.unlockedMissionIds().Count > 0) {
				mapToShow = missionData[tierData.unlockedMissionIds()[0]].map_id;
			} else if (tierData.practiceMissionIds().Count > 0) {
				mapToShow = missionData[tierData.practiceMissionIds()[0]].map_id;
			} else if (tierData.availableMissionIds().Count > 0) {
				mapToShow = missionData[tierData.availableMissionIds().Last()].map_id;
			}

			MapTextureItemVO mapTextureItemVO = mapTextureLib.GetMapTextureItem(mapToShow);

			mapTexture.image.mainTexture = mapTextureItemVO.stripTexture;
			mapTexture.imagePresentable.PresentView ();
		}


		/// <summary>
		/// At least numUnits cards are built, and slots without a unit class get an empty unit id;
		/// with 5 slots and 3 classes, the last two cards have no class. More classes than numUnits
		/// switch to the multi-row layout with one card per class; for example, 7 classes give 7
		/// cards of multiRowCardHeight.
		/// </summary>
		public void SetUnitData(TierVO tierData) {
			ClearUnits();
			var toProcess = numUnits;
			var isMultiRow = false;
			if (tierData.unlocked_unit_classes.Count > toProcess) {
				toProcess = tierData.unlocked_unit_classes.Count;
				isMultiRow = true;
			}

			// adjust content anchor depending on whether unit layout is single or multi row
			contentRoot.localPosition = isMultiRow ? new Vector3 (0, contentRootMultiRowY, 0) : new Vector3 (0, contentRootOneRowY, 0);

			// because we are swapping the container size we want it to resize the children
			if(unitGridSizer != null) {
				unitGridSizer.Init();
			}
			for(var i = 0; i < toProcess; i++) {
				string unitId = string.Empty;
				if (tierData.unlocked_unit_classes.Count > i) {
					unitId = tierData.unlocked_unit_classes[i];
				}

				GameObject childGo = NGUITools.AddChild (unitContainerGrid.gameObject, unitPrefab.gameObject);
				var unitCard = childGo.GetComponent<UnitCollectionRoadmapView> ();
				if(unitGridSizer != null) {
					unitGridSizer.AddWidgetToResize(unitCard.GetComponent<UIWidget>());
				}

				unitCard.collectionButtonView.triggerIdComponent.id = "unit_card_" + unitId.ToLower();

				// add padding to multirow items to even out spacing
				if (isMultiRow) {
					var widget = childGo.GetComponent<UIWidget>();
					if (widget != null) {
						widget.height = multiRowCardHeight;
					}
				}

				EntityUpgrade eu = entityUpgradeService.GetCurrentUpgradeLevelForClass(unitId);
				// A unit without an upgrade record stays locked-unavailable, gets no rarity
				// colors, and causes a warning to be logged.
				UpgradeAvailabityStatus uas = UpgradeAvailabityStatus.UNAVAILABLE_LOCKED;
				if(eu != null) {
					uas = entityUpgradeService.GetUpgradeAvailabityStatus(eu);
				}
				if(eu == null) {
					Logger.Warn ("EntityUpgrade service did not find an upgrade for a unit class: " + unitId);
				}
				UnitCollectionButtonData uci = new UnitCollectionButtonData();
				uci.entityUpgrade = eu;
				uci.upgradeAvailability = uas;
				uci.isLocked = unitInventoryService.IsUnitUnobtainable(unitId);
				uci.tier = tierData.tier;
				if (eu != null) {
					uci.rarityColors = rarityColorService.GetRarityColors(eu.rarityId);
				}

				unitCard.UpdateValues(uci);

				// Cards are put in their pre-promotion state here, and PromotionCoroutine plays
				// them later.
				if (isPromotion) {
					unitCard.PreparePromotionSequence();
				}
			}
		}

		/// <summary>
		/// Waits each card's promotionDuration before playing it, so cards reveal in child order;
		/// for example, three cards of 0.5 s each play at 0.5, 1.0 and 1.5 s.
		/// </summary>
		private IEnumerator PromotionCoroutine() {

			foreach (Transform unit in unitContainerGrid.transform.GetChildren()) {
				var roadmapView = unit.GetComponent<UnitCollectionRoadmapView>();
				if (roadmapView != null) {
					yield return new WaitForSeconds(roadmapView.promotionDuration);
					roadmapView.ExecutePromotionSequence();
				}
			}
		}

		public void ClearUnits() {
			unitContainerGrid.transform.DestroyAllChildren ();
        }

        public void SetCompletion(int percent) {
            if (tierComplectionLabel != null)
            {
                tierComplectionLabel.SetLabel("{0}%", percent.ToString());
            }
        }

		private void OnUnitCardClicked(UnitCollectionRoadmapView roadmapView) {
			roadmapView.buttonData.numberOfUnitSkinsOwned = unitInventoryService.NumberOfUnitSkinsOwned(roadmapView.buttonData.entityUpgrade.skinId);
			roadmapView.buttonData.numberOfUnitSkinsRequiredForNextUpgrade = entityUpgradeService.GetNumberOfSkinsRequiredForNextUpgrade(roadmapView.buttonData.entityUpgrade.classId);
		}

		// called if the unit screen is closed
		public void RefreshUnitPageAfterMoreInfo() {
			// refresh achievement status on unit cards
			UnitCollectionRoadmapView[] roadmapViews = unitContainerGrid.GetComponentsInChildren<UnitCollectionRoadmapView>();
			foreach(UnitCollectionRoadmapView roadmapView in roadmapViews) {
				if(roadmapView.buttonData.entityUpgrade != null) {
					roadmapView.SetAchievementInfo(roadmapView.buttonData.entityUpgrade);
				}
			}
		}

		/// <summary>
		/// repositionNow makes the grid lay out its children again after the sizer has resized
		/// them.
		/// </summary>
		public void RefreshAlignment() {
			if (unitGridSizer != null) {
				unitGridSizer.Resize();
			}
			unitContainerGrid.repositionNow = true;
		}


        protected virtual void Update()
        {
			// Clearing the flag after the rebuild means several data changes within one frame
			// cause only one rebuild.
			if (isDirty) {
                UpdateVisuals();
                isDirty = false;
            }
        }
	}
}
