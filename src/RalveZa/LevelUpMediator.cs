/*
 * Drives the level-up popup. A level-progress signal sets the level label, hides the brick,
 * enables OK, presents the view and starts ShowUpgrades, which plays particles, fills three
 * counters with current and next HQ health, generator health and HQ laser damage, then reveals the
 * upgrade presentables and runs the counters one after another before showing the OK button.
 * Presenting plays a sound effect and dips the music for a while. OK clears the rewards, hides the
 * view and dispatches unit-refresh and experience-visual signals. A separate path adds
 * feature-unlock and product rewards for a level to the reward window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
	public class LevelUpMediator : ListenerMediator
	{
		[Inject]
		public LevelUpView view { get; set; }
		
		[Inject]
		public IAudioService audioService { get; set; }
		
		[Inject]
		public UpdateExperienceVisualSignal updateExperienceVisualSignal { get; set; }
		
		[Inject]
		public IExperienceDataProvider experienceData { get; set; }

        [Inject]
        public IUnlocksDataProvider unlocksData { get; set; }

        [Inject]
        public IProductService productService { get; set; }
		
		[Inject]
		public IXPService xpService { get; set; }
		
		[Inject]
		public UpdateLevelProgressSignal updateLevelProgressSignal { get; set; }
		
		[Inject]
		public BrickSetVisibilitySignal brickSetVisibilitySignal { get; set; }
		
		[Inject]
		public ForceUnitRefreshSignal forceUnitRefreshSignal { get; set; }

        [Inject]
        public IBundledTexturesLibrary bundledTextureLib { get; set; }

        [Inject]
        public ITravelTrailsService travelTrailsService { get; set; }

        [Inject]
        public IUnitDataProvider unitData { get; set; }

        [Inject]
        public IEntityUpgradeService entityUpgradeService { get; set; }

        private bool brickWasVisible = false;

        /// <summary>
        /// Static, so the looked-up audio entry is shared by all instances once fetched.
        /// </summary>
        static AudioInfoVO audioInfo;
		
		protected override void RegisterListeners()
		{
            base.RegisterListeners();
			RegisterListener<BasicButtonView>(view.okButton.onClickedSignal, OnOkButtonClicked);
			RegisterListener<long>(updateLevelProgressSignal, OnLevelUpProgress);
			RegisterListener(view.presentable.onPresenting, OnPresenting);
		}
		
		private void OnOkButtonClicked(BasicButtonView button)
		{
            view.rewardWindow.SetTrailStatusOnAllRewards(true);

            // Disabling the button first stops repeated clicks while the hide runs.
            view.okButton.SetButtonEnabled(false);
            view.rewardWindow.ClearCurrentRewards();
			
			// After hiding, upgrade presentables are deactivated so they start hidden next time.
			view.presentable.HideView(true, delegate
			{
                foreach (BasePresentableView upgradePresentable in view.upgradePresentables)
                {
                    upgradePresentable.gameObject.SetActive(false);
                }
            });
			
			forceUnitRefreshSignal.Dispatch();
			updateExperienceVisualSignal.Dispatch(new UpdateExperienceVisualParam());
			
			if (brickWasVisible)
			{
				brickSetVisibilitySignal.Dispatch(true);
			}
		}
		
		private void OnPresenting()
		{
			audioInfo = audioInfo ?? audioService.GetAudioInfo(-1293768255);
			audioService.PlayFX(audioInfo);
			
			// The music fade only runs when both music and sound effects are active.
			if (audioService.GetMusicActive() && audioService.GetFXActive())
			{
				StartCoroutine(FadeMusicWhileLeveling());
			}
		}
		
		IEnumerator FadeMusicWhileLeveling()
		{
			// Fades primary music to zero, holds for musicFadeoutDuration seconds, then fades back
			// to the UI primary music volume.
			audioService.FadePrimaryMusic(0.0f, 0.5f);
			yield return new WaitForSeconds(view.musicFadeoutDuration);
			audioService.FadePrimaryMusic(GameProperties.audioMusicPrimaryVolumeUI, 1.0f);
		}
		
		private void OnLevelUpProgress(long newVisualLevel)
		{
			view.SetNewLevel(newVisualLevel);
			// Hides the brick while the popup is shown.
			brickSetVisibilitySignal.Dispatch(false);

            view.okButton.SetButtonEnabled(true);
            view.presentable.PresentView();

            StartCoroutine(ShowUpgrades());
		}

        void ConfigureItemsForLevel(long level, LevelUpRewardLevelTier levelTier)
        {
            // Experience data is keyed by the level's decimal string, e.g. level 5 reads entry
            // "5".
            List<string> unlockTags = experienceData[level.ToString()].feature_unlock_tag;

            foreach (string tag in unlockTags)
            {
                RewardWindowViewData data = new RewardWindowViewData();
                data.title = unlocksData[tag].name;
                data.rewardItemKey = tag;
                data.rewardType = RewardWindowRewardType.FEATURE;

                view.rewardWindow.AddReward(data);
            }

            // Feature unlocks are added first, then product rewards arrive asynchronously through
            // the request callback.
            RequestRewards(level, levelTier);
        }

        void RequestRewards(long level, LevelUpRewardLevelTier levelTier)
        {
            List<string> requestingItemIds = experienceData[level.ToString()].reward_entry_ids;

            // Nothing is requested when the level lists no reward entries.
            if (requestingItemIds == null || requestingItemIds.Count == 0)
                return;

            productService.RequestProductEntries(requestingItemIds, null, delegate(GetProductEntryResponseVO productResponse, bool success)
            {
                OnProductReceived(productResponse, success, level.ToString(), levelTier);
            });
        }

        private void OnProductReceived(GetProductEntryResponseVO productResponse, bool success, string level, LevelUpRewardLevelTier levelTier)
        {
            // A null response or item list only logs an error and adds nothing.
            if (productResponse != null && productResponse.items != null)
            {
                foreach (ProductEntryVO entry in productResponse.items)
                {
                    foreach (ProductRecordVO quantity in entry.product_records)
                    {
                        // Each product record becomes one reward with its own quantity.
                        AddRewardItem(level, levelTier, quantity.id, quantity.quantity);
                    }
                }
            }
            else
            {
                Logger.Error("No valid product response received for levelup");
            }
        }

        void AddRewardItem(string level, LevelUpRewardLevelTier levelTier, string rewardItem, int quantity = 1)
        {
            if (string.IsNullOrEmpty(rewardItem))
            {

                Logger.Warn("LevelUpMediator: Received item with empty rewardsId!");
                return;
            }

            // Ids containing the unit-skin category id or "building" are skipped.
            if (rewardItem.Contains(InventoryCategory.UNITSKIN.id) || rewardItem.Contains("building"))
            {//buildings and unitskins are enabled via buffs
                Logger.Log("LevelUpMediator: Skipping unit skin reward!", GameLoggerLevel.UI);
                return;
            }

            Logger.Log("Adding reward: " + rewardItem, GameLoggerLevel.UI);
            view.rewardWindow.AddRewardProcuct(rewardItem, quantity);
        }

        IEnumerator ShowUpgrades()
        {
            // Waits one frame before starting the particles.
            yield return null;

            view.rewardParticles.gameObject.SetActive(true);
            view.rewardParticles.Play();
            if (view.levelUpTextPresentable != null)
            {
                view.levelUpTextPresentable.PresentView();
            }

            // Expects exactly three counters: 0 for HQ health, 1 for generator health, 2 for HQ
            // laser damage; each shows the current value and the next-minus-current increase, e.g.
            // health 1000 rising to 1200 shows 1000 and +200.
            if (view.upgradeCounters.Count == 3)
            {
                EntityUpgrade currentHq = entityUpgradeService.GetCurrentUpgradeLevelForClass("HQ");
                EntityUpgrade nextHq = entityUpgradeService.GetNextUpgrade(currentHq);
                UnitModel hqUnit;
                // If an entity id is missing, the out value stays null and reading hpMax then
                // throws.
                unitData.allUnitModels.TryGetValue(currentHq.entityId, out hqUnit);
                UnitModel nextHqUnit;
                unitData.allUnitModels.TryGetValue(nextHq.entityId, out nextHqUnit);
                int currenHqHp = hqUnit.hpMax;
                int nextHqHp = nextHqUnit.hpMax;
                view.upgradeCounters[0].Init(currenHqHp, nextHqHp - currenHqHp);

                EntityUpgrade currentGenerator = entityUpgradeService.GetCurrentUpgradeLevelForClass("GENERATOR");
                EntityUpgrade nextGenerator = entityUpgradeService.GetNextUpgrade(currentGenerator);
                UnitModel generatorUnit;
                unitData.allUnitModels.TryGetValue(currentGenerator.entityId, out generatorUnit);
                UnitModel nextGennUnit;
                unitData.allUnitModels.TryGetValue(nextGenerator.entityId, out nextGennUnit);
                int currentGennHp = generatorUnit.hpMax;
                int nextGenHp = nextGennUnit.hpMax;
                view.upgradeCounters[1].Init(currentGennHp, nextGenHp - currentGennHp);

                int currentHqDamage = GetHqLaserDamage(hqUnit);
                int nextHqDamage = GetHqLaserDamage(nextHqUnit);
                view.upgradeCounters[2].Init(currentHqDamage, nextHqDamage- currentHqDamage);
            }
            else
            {
                Logger.Error("Wrong number of upgrade counters!");
            }

            yield return new WaitForSeconds(view.delayUntilUpgradesShowUp);
            view.rewardParticles.Stop();
            view.rewardParticles.gameObject.SetActive(false);

            foreach (BasePresentableView upgradePresentable in view.upgradePresentables)
            {
                // Any animator on the presentable is enabled before it is presented.
                Animator upgradeAnimator = upgradePresentable.GetComponent<Animator>();
                if (upgradeAnimator != null)
                {
                    upgradeAnimator.enabled = true;
                }
                upgradePresentable.PresentView();

                yield return new WaitForSeconds(view.delayBetweenUpgradeReveals);
            }
            // The wait only spaces out the starts; each counter's animation then runs on its own
            // for its duration.
            foreach (ValueIncreaseCounterView counter in view.upgradeCounters)
            {
                counter.RunIncrease();
                
                yield return new WaitForSeconds(view.delayBetweenUpgradeReveals);
            }
            
            // The OK button appears only after every reveal and counter start.
            view.okButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Returns the first damage threshold of the first laser component found, or 0 when the
        /// unit has none.
        /// </summary>
        int GetHqLaserDamage(UnitModel hq)
        {
            foreach(ComponentModel model in hq.GetComponents())
            {
                if (model is SuperPowerLaserComponentModel)
                {
                    SuperPowerLaserComponentModel laser = model as SuperPowerLaserComponentModel;
                    return laser.damageThresholds[0].damage;
                }
            }

            return 0;
        }
	}
}
