/*
 * Drives a tier-progression map in which one button per tier sits on a marker widget that tracks a
 * planet in a shared background scene. Data arrives through Init or UpdateValues, which only mark
 * the view dirty, and the next Update then builds or refreshes the buttons. Every frame, the
 * markers are moved onto their planets and a pulsing selection bracket is placed on the planet of
 * the current tier. Choosing a tier hides the overview, dives the background into that planet and
 * shows a detail view, and dismissing that view reverses these steps. A promotion coroutine locks
 * generic input, moves the bracket from the old tier to the new one, opens the new tier's detail
 * and signals promotions.
 */
namespace RalveZa
{
    using strange.extensions.mediation.impl;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class TierProgressionView : View
    {
        [Inject] public TierPromotionSignal tierPromotionSignal { get; set; }
        [Inject] public IRewardsService rewardsService { get; set; }
        [Inject] public IEntityUpgradeService entityUpgradeService { get; set; }
        [Inject] public IUnitInventoryService unitInventoryService { get; set; }
        [Inject] public IMapTextureLibraryService mapTextureLib { get; set; }
        [Inject] public IMissionDataProvider missionData { get; set; }
        [Inject] public ITravelTrailsService trailsService { get; set; }
        [Inject] public IInputService inputService { get; set; }
        [Inject] public IAudioService audioService { get; set; }

        public AnimatedPresentableView presentableView;
        /// <summary>
        /// Tiers in map order: index i pairs with progressionMarkerWidgets[i],
        /// progressionRewardViews[i] and planet index i in the background scene.
        /// </summary>
        public List<TierVO> progressionData;
        public List<TierProgressionButtonView> progressionRewardViews;
        public GameObject progressionPagePrefab;
        public GameObject progressionTierButtonPrefab;
        public List<UIWidget> progressionMarkerWidgets;
        /// <summary>
        /// UpdateValues sets this and Update clears it after calling UpdateVisuals, so several data
        /// changes in one frame cause only one refresh.
        /// </summary>
        public bool isDirty = false;
        /// <summary>
        /// A tier value compared with TierVO.tier, not a list index. The highlighted button and the
        /// bracket follow it.
        /// </summary>
        public long tierLevel;

        [Header("Promotion Data")]
        public GameObject trailSource;

        public GameObject currentSelectionBracket;
        public UIWidget currentSelectionWidget;
        public int[] bracketSizes;
        public float bracketAspect;
        public float pulseAmplitude;
        public float pulseFrequency;

        [Header("Screen Roots")]
        public GameObject overviewGo;

        [Header("Tier View")]
        public TierProgressionInfoRootView tierView;

        [Header("Unit Info Panel")]
        public UnitMoreInfoHandlerView infoUpgradeWindow;

        [Header("Sounds")]
        [AudioKeyHashProperty]
        public int promotionSound;
        [AudioKeyHashProperty]
        public int demotionSound;

        /// <summary>
        /// False until the first UpdateVisuals has created the buttons; after that, UpdateVisuals
        /// only refreshes the existing ones.
        /// </summary>
        bool initialDataSet = false;
        long currentCred = 0;
        public int testPromotionIndex = 3;

        public TierProgressionRewardView tierRewardsView;

        /// <summary>
        /// Index into progressionData of the tier whose detail view is open, as passed to
        /// DiveIntoPlanet.
        /// </summary>
        private int currentTier;

        public void Init()
        {
            UpdateValues(progressionData);
        }

        /// <summary>
        /// Only stores the list and marks the view dirty; the visuals change on the next Update.
        /// </summary>
        public void UpdateValues(List<TierVO> progressionData)
        {
            this.progressionData = progressionData;
            isDirty = true;
        }

        /// <summary>
        /// Changes only the stored tier, and the highlight follows on the next UpdateVisuals. The
        /// promotion coroutine calls UpdateVisuals right after setting it.
        /// </summary>
        public void SetCurrentTier(long tier)
        {
            tierLevel = tier;
        }

        public void SetPlayerCred(long cred)
        {
            currentCred = cred;
        }

        /// <summary>
        /// Brings the tier buttons in line with progressionData, tierLevel and the rewards service.
        /// It then marks the current tier's button active and has the background draw its
        /// connecting lines up to that button's index.
        /// </summary>
        private void UpdateVisuals()
        {
            if (!initialDataSet)
            {
                // On the first pass, one button prefab is created under the marker widget at the
                // same index, so progressionMarkerWidgets needs at least as many entries as
                // progressionData.
                progressionRewardViews = new List<TierProgressionButtonView>();
                int curIndex = 0;
                foreach (TierVO tro in progressionData)
                {
                    GameObject go = NGUITools.AddChild(progressionMarkerWidgets[curIndex].gameObject, progressionTierButtonPrefab.gameObject);
                    // The marker is snapped onto its planet right away; Update keeps it there
                    // afterwards.
                    progressionMarkerWidgets[curIndex].transform.position = GetUIPositionOfPlanet(curIndex);

                    TierProgressionButtonView tpv = go.GetComponent<TierProgressionButtonView>();
                    progressionRewardViews.Add(tpv);
                    tpv.UpdateValues(tro, tierLevel, rewardsService.GetTierProgress(tro), rewardsService.GetTierCompletedAchievementCount(tro));

                    TriggerIDComponent triggerComp = go.GetComponent<TriggerIDComponent>();
                    if (triggerComp != null)
                    {
                        // Trigger ids are 1-based, so the first tier gets planet_1.
                        triggerComp.Init("planet_" + (curIndex + 1), null, true);
                    }

                    curIndex++;
                }

                initialDataSet = true;
            }
            else
            {
                // Later passes reuse buttons by index, which relies on progressionData keeping the
                // length it had on the first pass.
                for(int i = 0; i < progressionData.Count; i++)
                {
                    TierVO tro = progressionData[i];
                    TierProgressionButtonView tpv = progressionRewardViews[i];
                    tpv.UpdateValues(tro, tierLevel, rewardsService.GetTierProgress(tro), rewardsService.GetTierCompletedAchievementCount(tro));
                }
            }

            for (int i = 0; i < progressionRewardViews.Count; i++)
            {
                TierProgressionButtonView tpv = progressionRewardViews[i];
                // Only buttons whose tier equals tierLevel are marked active. With no match,
                // ShowLinesUpToIndex is not called.
                tpv.SetCurrentZoneActive(tierLevel == tpv.tierData.tier);
                if (tierLevel == tpv.tierData.tier)
                    BackgroundScenes.progressionScene.ShowLinesUpToIndex(i);
            }
        }

        /// <summary>
        /// Opens the detail view for the first tier whose name equals tierId, so tierId must name
        /// an entry in progressionData. The listener is removed before it is added, so repeated
        /// calls leave a single OnTierDismissed subscription. The bracket and overview are hidden
        /// while the detail is shown.
        /// </summary>
        public void SetTierView(string tierId, bool isPromotion = false)
        {
            var data = progressionData.Where(t => t.name == tierId).FirstOrDefault();
            tierRewardsView = tierView.UpdateValues(data, tierLevel, isPromotion);
            tierRewardsView.dismissClicked.RemoveListener(OnTierDismissed);
            tierRewardsView.dismissClicked.AddListener(OnTierDismissed);
            tierRewardsView.isDirty = true;

            // Maps the tier value to a list index for the background dive; GetIndexOfTier supplies
            // a fallback when no entry matches.
            currentTier = GetIndexOfTier((int)data.tier);

            BackgroundScenes.progressionScene.DiveIntoPlanet(currentTier);

            tierView.gameObject.SetActive(true);
            SetBracketVisibility(false);

            overviewGo.SetActive(false);
        }

        /// <summary>
        /// Needs a detail view opened earlier by SetTierView, since tierRewardsView is only
        /// assigned there.
        /// </summary>
        public void RefreshCompletion()
        {
            tierRewardsView.SetCompletion(rewardsService.GetTierProgress(tierRewardsView.tierData));
        }

        /// <summary>
        /// Closes any open tier detail and returns to the overview. Unlike OnTierDismissed, it
        /// leaves the background scene where it is.
        /// </summary>
        public void PresentView()
        {
            if (tierRewardsView != null)
            {
                tierRewardsView.ClearUnits();
                tierRewardsView.GetComponent<BasePresentableView>().HideView(true);
            }

            UpdateVisuals();
            SetBracketVisibility(true);
            overviewGo.SetActive(true);
        }

        /// <summary>
        /// Handles the detail view's dismiss button: it hides the detail, brings the background
        /// back out of the planet and restores the overview with refreshed buttons.
        /// </summary>
        public void OnTierDismissed()
        {
            tierRewardsView.ClearUnits();
            tierRewardsView.GetComponent<BasePresentableView>().HideView(true);
            BackgroundScenes.progressionScene.ReturnFromPlanet();

            UpdateVisuals();
            SetBracketVisibility(true);
            overviewGo.SetActive(true);
        }

        /// <summary>
        /// Fills in the owned and required skin counts on the button data before handing it to the
        /// info window.
        /// </summary>
        public void SetUnitAchievementMoreInfoView(UnitCollectionButtonData buttonData)
        {
            buttonData.numberOfUnitSkinsOwned = unitInventoryService.NumberOfUnitSkinsOwned(buttonData.entityUpgrade.skinId);
            buttonData.numberOfUnitSkinsRequiredForNextUpgrade = entityUpgradeService.GetNumberOfSkinsRequiredForNextUpgrade(buttonData.entityUpgrade.classId);

			infoUpgradeWindow.SetEntity(buttonData, false, false, true);
        }

        /// <summary>
        /// Takes the planet's position from the background scene but keeps this view's own z, so
        /// markers and bracket stay on the UI plane.
        /// </summary>
        private Vector3 GetUIPositionOfPlanet(int index)
        {
            Vector3 pos = BackgroundScenes.progressionScene.posOfTier(index);
            pos.z = this.transform.position.z;
            return pos;
        }

        public void SetBracketVisibility(bool visible)
        {
            currentSelectionBracket.SetActive(visible);
        }

        /// <summary>
        /// Places the bracket on a planet and pulses its width; only the width pulses. With a size
        /// of 100, amplitude 10, aspect 1.2 and a sine of 0.5, the widget becomes 105 wide and 120
        /// high. bracketSizes needs an entry for each planet index.
        /// </summary>
        private void SetBracketSelection(int planetIndex)
        {
            currentSelectionBracket.transform.position = GetUIPositionOfPlanet(planetIndex);

            currentSelectionWidget.width = bracketSizes[planetIndex] + (int)(Mathf.Sin(Time.time * pulseFrequency) * pulseAmplitude);
            currentSelectionWidget.height = (int)(bracketSizes[planetIndex] * bracketAspect);
        }

        /// <summary>
        /// Starts the animated move from one tier to another; the coroutine keeps generic input off
        /// until it ends.
        /// </summary>
        public void ShowTierPromotion(int fromTier, int toTier)
        {
            StartCoroutine(TierPromotionCoroutine(fromTier, toTier));
        }

        /// <summary>
        /// Returns the list index of the first entry with this tier value. When no entry has it,
        /// the result is tier - 1, so tier 3 falls back to index 2.
        /// </summary>
        int GetIndexOfTier(int tier)
        {
            for (int i = 0; i < progressionData.Count; i++)
            {
                TierVO data = progressionData[i];
                if (data.tier == tier)
                    return i;
            }

            return tier - 1;
        }

        IEnumerator TierPromotionCoroutine(int fromTier, int toTier)
        {
            inputService.SetInputState(false, InputStateFlags.Generic);

            // The map is first drawn at the old tier so the move starts from there.
            SetCurrentTier(fromTier);
            UpdateVisuals();

            // Equal tiers count as not increasing: they play the demotion sound, skip the trail
            // and dispatch no promotion signal.
            bool tierIncreases = toTier > fromTier;

            audioService.PlayFX(audioService.GetAudioInfo(tierIncreases ? promotionSound : demotionSound), 1, false);

            int tierIndex = GetIndexOfTier(toTier);

            if (tierIncreases)
            {
                trailSource.SetActive(true);
                // The trail runs from trailSource to the target tier's cost display; the source is
                // active only for this call.
                trailsService.PlayTrail(trailSource, progressionRewardViews[tierIndex].credCostGo, TrailType.Generic);
                trailSource.SetActive(false);

                yield return new WaitForSeconds(1f);
            }

            Vector3 toPosition = GetUIPositionOfPlanet(tierIndex);

            // The bracket tweens for 0.5 seconds and the wait below matches it, so the tier switch
            // happens as the move ends.
            currentSelectionBracket.transform.positionTo(0.5f, toPosition);

            yield return new WaitForSeconds(0.5f);

            SetCurrentTier(toTier);
            UpdateVisuals();

            // The detail view gets the promotion flag only when the tier rose.
            SetTierView(progressionData[tierIndex].name, tierIncreases);

            if (tierIncreases)
            {
                tierPromotionSignal.Dispatch(toTier);
            }

            inputService.SetInputState(true, InputStateFlags.Generic);
        }

        /// <summary>
        /// Each frame, this applies pending data and re-snaps every marker to its planet so markers
        /// follow the planets. It then places the bracket on the first button whose tier equals
        /// tierLevel.
        /// </summary>
        protected virtual void Update()
        {
            if (isDirty)
            {
                UpdateVisuals();
                isDirty = false;
            }

            for (int i = 0; i < progressionMarkerWidgets.Count; i++)
                progressionMarkerWidgets[i].transform.position = GetUIPositionOfPlanet(i);

            for (int i = 0; i < progressionRewardViews.Count; i++)
            {
                if (progressionRewardViews[i].tierData.tier == tierLevel)
                {
                    SetBracketSelection(i);
                    break;
                }
            }
        }
    }
}
