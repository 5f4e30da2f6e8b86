/*
 * Drives the end-of-match results screen: it waits until results are filled in and a ready flag is
 * set, then plays the win or loss sequence and reveals rewards and buttons. When config is ready,
 * RunResultsSequence resets the screen and starts PresentContentsWhenReadyCoroutine, which checks
 * the flags every frame. PopulateResultsScreen is called from outside; it fills the view from
 * ResultsScreenParams and sets both flags. The brick-deployed signal also sets the ready flag and
 * turns on animated presentation. On hiding, the screen stops its sounds, clears speech, pushes
 * the held balance update and clears resultsPopulated, so the next showing waits for fresh
 * results.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UniRx;

namespace RalveZa
{
    public class MatchResultsScreenMediator : ListenerMediator
    {
        [Inject]
        public MatchResultsScreenView view { get; set; }

        [Inject]
        public BrickDeployedForResultsSignal brickDeployedForResultsScreenSignal { get; set; }

        [Inject]
        public IUserModel userModel { get; set; }

        [Inject]
        public IMatchCameraService matchCameraService { get; set; }

        [Inject]
        public IQuestService questService { get; set; }

        [Inject]
        public IRewardsService rewardsService { get; set; }

        [Inject]
        public ITravelTrailsService trailsService { get; set; }

        [Inject]
        public IUIPrefabService uiPrefabService { get; set; }

        [Inject]
        public IProductCatalogDataProvider productCatalogData { get; set; }

        [Inject]
        public IBundledTexturesLibrary bundledTextureLibrary { get; set; }

        [Inject]
        public SetInfoBarVisibilitySignal setInfoBarVisibilitySignal { get; set; }

        [Inject]
        public BrickFinishCurrentAnimSignal brickFinishCurrentAnimSignal { get; set; }

        [Inject]
        public BrickSetSpeechSignal brickSetSpeechSignal { get; set; }

        [Inject]
        public BrickClearSpeechSignal brickClearSpeechSignal { get; set; }

        [Inject]
        public BrickSetPlayerEyeColorSignal brickSetPlayerEyeColorSignal { get; set; }

        [Inject]
        public BrickPlayAnimSignal brickPlayAnimSignal { get; set; }

        [Inject]
        public UpdateBalanceSignal updateBalanceSignal { get; set; }        

        [Inject]
        public RematchMatchSignal rematchMatchSignal { get; set; }

        [Inject]
        public IAudioService audioService { get; set; }

        [Inject]
        public IMatchHudService matchHudService { get; set; }

        [Inject]
        public ILeaderboardService leaderboardService { get; set; }

        [Inject]
        public BrickMatchTimerEndedSignal brickMatchTimerEndedSignal { get; set; }

        [Inject]
        public IMissionDataProvider missionData { get; set; }

        /// <summary>
        /// The params last passed to population, null until then. Presenting, hiding and currency
        /// trails read its balance update.
        /// </summary>
        private ResultsScreenParams results = null;
        /// <summary>
        /// Gate for the presentation coroutine. It is set by the brick-deployed signal or at the
        /// end of population, and cleared at the start of each results sequence.
        /// </summary>
        private bool readyToPresent = false;
        /// <summary>
        /// Only the brick-deployed signal turns this on. It is read when PresentContents is called,
        /// after the intro waits, so a signal that arrives during those waits still makes the
        /// presentation animated.
        /// </summary>
        private bool presentAnimated = false;
        /// <summary>
        /// Cleared in OnHidden, so each showing needs a new PopulateResultsScreen call before it
        /// can present.
        /// </summary>
        private bool resultsPopulated = false; // set once PopulateResultsScreenInternal has filled in the results

        private bool prevBrickTapAnimEnabled = false;
        private bool wasTapped = false; // tapping the frame to skip animations

        /// <summary>
        /// Only PlaySound adds handles, and never the same one twice. StopSound stops every handle
        /// and empties the list.
        /// </summary>
        private List<AudioHandle> activeAudioHandles = new List<AudioHandle>(); // the current list of results screen sounds being played
        
        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener(view.presentableView.onHidden, OnHidden);
            RegisterListener(view.presentableView.onHiding, OnHiding);
            RegisterListener(brickDeployedForResultsScreenSignal, OnBrickDeployedForResultsScreen);
            // The hurry input area that raises this is only switched on during population.
            RegisterListener<InputDetectable>(view.hurryInputDetectable.inputClickSignal, OnSkipAnimations);
            RegisterListener<string>(rematchMatchSignal, OnRematch);
        }

        protected override void OnConfigReady()
        {
            base.OnConfigReady();
            // Each config-ready call restarts the whole sequence and starts another waiting
            // coroutine.
            RunResultsSequence();
        }

        private void RunResultsSequence()
        {
            // Only these two flags are reset; resultsPopulated keeps its value. If results were
            // populated before this ran, the coroutine still waits for readyToPresent from the
            // brick signal or from a new population.
            readyToPresent = false;
            presentAnimated = false;

            // hide these first - we're going to show our own celebration animation for the laughing tower defenders
            view.victoryMeshAnimator.gameObject.SetActive(false);
            view.lossMeshAnimator.gameObject.SetActive(false);

            // Buttons and the hurry area stay hidden until population and presentation switch them
            // back on.
            view.buttonContainer.SetActive(false);
            view.hurryInputDetectable.gameObject.SetActive(false);

            // The view's PlayParticleEffects turns one of these back on at the end of
            // PresentContents.
            view.winParticleParent.SetActive(false);
            view.lossParticleParent.SetActive(false);

            //empty the speech bubble target
            brickMatchTimerEndedSignal.Dispatch();

            // Set player eyes blue.
            this.brickSetPlayerEyeColorSignal.Dispatch(true);

            // The name label is optional on the view, so it is only filled when it is assigned.
            if (view.playerName != null)
            {
                view.playerName.SetLabel(userModel.username);
            }

            // use co-routine to wait for when results are ready
            StartCoroutine(PresentContentsWhenReadyCoroutine());
        }

        private void OnHiding()
        {
            // Speech is cleared as soon as hiding starts; OnHidden clears it again once hiding has
            // finished.
            brickClearSpeechSignal.Dispatch(BrickClearSpeechType.Hard);
        }

        private void OnHidden()
        {
            // Cleanup order: stop this screen's sounds, clear speech, then push the stored balance
            // update. resultsPopulated is cleared last, so a later sequence waits for new results.
            StopSound();
            brickClearSpeechSignal.Dispatch(BrickClearSpeechType.Hard);
            UpdateBalance();
            resultsPopulated = false;
        }

        private void OnBrickDeployedForResultsScreen()
        {
            // This alone does not present anything, because the coroutine also needs
            // resultsPopulated.
            readyToPresent = true;
            presentAnimated = true;
        }

        private IEnumerator WaitForTapOrTime(float duration)
        {
            wasTapped = false;
            var startTime = Time.time;
            
            while (!wasTapped  &&  Time.time < (startTime + duration))
            {
                yield return null;
            }
        }

        private void OnSkipAnimations(InputDetectable input)
        {
            wasTapped = true;
        }

        private void OnRematch(string matchId)
        {
            view.victoryMeshAnimator.gameObject.SetActive(false);
            view.lossMeshAnimator.gameObject.SetActive(false);

            // Hides the win or loss label along with both tower animators; the next presentation
            // turns the label back on.
            view.victoryLossLabel.gameObject.SetActive(false);
        }
        
        private IEnumerator PresentContentsWhenReadyCoroutine()
        {
            // cache for later
            var levelBeforeXPGrant = userModel.level;

            // Checks once per frame until one of the two ready paths sets the flag and the results are populated.
            while (!readyToPresent || !resultsPopulated)
            {
                yield return null;
            }
            
            // Locks the camera and fades the music over 0.3 seconds before the win or loss clips
            // start. viewingPlayerWon was set during population, so it holds the right outcome
            // here.
            this.matchCameraService.SetLocked(true);
            this.audioService.StopMusic(0.3f);
            PlaySound(view.viewingPlayerWon);

            view.victoryLossLabel.gameObject.SetActive(true);
            view.victoryLossLabel.SetLabel(view.viewingPlayerWon ? "MATCH_RESULTS_WIN" : "MATCH_RESULTS_LOSS");
            view.forfeitLabel.gameObject.SetActive(view.isSurrender);
            
            if (view.isSurrender)
            {
                view.forfeitLabel.SetLabel(view.viewingPlayerWon ? "MATCH_RESULTS_SURRENDER_WIN" : "MATCH_RESULTS_SURRENDER_LOSS");
            }
            
            view.bgItemAnimator.Play("results_intro");
            // Timing: the tower intro starts 0.3 seconds after the background intro. Rewards
            // follow transitionExitDuration later, which is 0.3 seconds with the view's default.
            yield return new WaitForSeconds(0.3f);

            if (view.viewingPlayerWon)
            {
                // activate the winning towers
                view.victoryMeshAnimator.gameObject.SetActive(true);

                // play the winning tower animation
                view.victoryMeshAnimator.Play("intro");
            }
            else
            {
                // activate the losing tower
                view.lossMeshAnimator.gameObject.SetActive(true);

                // play the loser animation
                view.lossMeshAnimator.Play("intro");
            }

            yield return new WaitForSeconds(view.transitionExitDuration);

            // PlayCurrencyTrails decides from the reward panels' active state, which SetSoftReward
            // and SetHardReward set during population.
            view.rewardsPresentable.SetVisible(true, true);
            
            // play the trails if we have any
            PlayCurrencyTrails();
            
            view.resultsLoadingIndicator.gameObject.SetActive(false);            
            // Passes a null balance update when no results are stored; otherwise it passes the
            // stored results' balance update.
            view.PresentContents(presentAnimated, results == null ? null : results.balanceUpdate);
            view.buttonContainer.SetActive(true);
        }

        private GameOverReason GetGameOverReasonFromGameOverState(string gameOverState)
        {
            if (string.IsNullOrEmpty(gameOverState)) // if contents in a server game over state are null, return enum for syncing
            {                
                return GameOverReason.COUNT;
            }
            
            if (gameOverState == "completed-surrender")
            {
                return GameOverReason.OUT_OF_TIME_DRAW;
            }
            if (gameOverState == "completed-victory")
            {
                return GameOverReason.SYNC;
            }

            // most likely a server authored win by death or surrender
            return GameOverReason.COUNT;
        }

        public void PopulateResultsScreen(ResultsScreenParams results)
        {
            // Population runs as a coroutine that waits one frame, so the view is not yet filled
            // when this method returns.
            StartCoroutine(PopulateResultsScreenInternal(results));
        }

        public IEnumerator PopulateResultsScreenInternal(ResultsScreenParams results)
        {
            // Results are stored before the one-frame wait; the view fields are only written after
            // it.
            this.results = results;
            var match = results.match;

            yield return null;

            // A non-empty winnerId in the params overrides the match's, and an empty one falls
            // back to match.winnerId. The viewing player won only when the chosen id equals
            // userModel.id.
            var winnerId = !string.IsNullOrEmpty(results.winnerId) ? results.winnerId : match.winnerId;
            // A null item list is treated as no rewards.
            var rewardItems = results.inventoryItems == null ? new List<ItemVO>() : results.inventoryItems;
                     
            // did the viewing player win?
            view.viewingPlayerWon = (winnerId == userModel.id);
            view.isSurrender = match.isSurrender;

            // The hurry area becomes tappable once results start being applied.
            view.hurryInputDetectable.gameObject.SetActive(true);

            int softRewardAmount = 0;
            long softBoostRewardAmount = 0;
            long hardRewardAmount = 0;
            bool gotGacha = false;
            
            // Resetting cred to zero hides its panel first, so the panel only shows if a PvP cred
            // item turns up.
            view.SetCredReward(0);
            // Each item goes to the first branch that matches: gacha tags or a template id
            // starting with the gacha id, then cred, then a catalog product tagged soft or hard
            // currency, then the item's own currency tags. A later currency item of the same kind
            // replaces the amount instead of adding to it. For example, soft items of 50 and then
            // 20 leave 20.
            foreach (var item in rewardItems)
            {
                Logger.Log("Match reward item template: " + item.template_id, GameLoggerLevel.UI);
                if (item.tag_ids.Contains(QuestConstants.QUEST_GACHA) || item.tag_ids.Contains(InventoryCategory.GACHA.id) || (item.template_id != null && item.template_id.StartsWith(InventoryCategory.GACHA.id)))
                {
                    view.gachaRewardPresentable.gameObject.SetActive(true);
                    SetGachaReward(item);
                    gotGacha = true;
               }
                else if (item.tag_ids.Contains(InventoryCategory.PVP_CRED.id))
                {
                    view.SetCredReward(item.quantity);
                }
               else if(!string.IsNullOrEmpty(item.template_id) && productCatalogData.ContainsKey(item.template_id))
               {
                    var product = productCatalogData[item.template_id];
                    if (product.tag_ids.Contains(CurrencyType.CURRENCY_SOFT.id))
                    {
                        softRewardAmount = (int)item.quantity;
                    }
                    else if (product.tag_ids.Contains(CurrencyType.CURRENCY_HARD.id))
                    {
                        hardRewardAmount = item.quantity;
                   }
               }
               else if(item.tag_ids.Contains(CurrencyType.CURRENCY_SOFT.id))
               {
                   softRewardAmount = (int)item.quantity;
                }
               else if(item.tag_ids.Contains(CurrencyType.CURRENCY_HARD.id))
               {
                   hardRewardAmount = item.quantity;
               }
            }

            // Set again after the loop, so the gacha panel is active exactly when a gacha item was
            // found.
            view.gachaRewardPresentable.gameObject.SetActive(gotGacha);

            // soft and hard currency
            view.SetSoftReward(softRewardAmount, softBoostRewardAmount);
            view.SetHardReward(hardRewardAmount);

            // The slots-full notice needs all of these: a non-PVE match, no gacha item, a win by
            // the viewing player, and full gacha slots reported by the quest service.
            view.gachaFullPresentable.gameObject.SetActive(match.type != MatchType.PVE && !gotGacha && view.viewingPlayerWon && questService.AreGachaSlotsFull());

            // The mission found by the match template id is what lets SetButtons decide whether to
            // offer a retry.
            var mission = missionData[match.vo.match_template_id];

            // buttons
            view.rematchButton.Init(match.id);
            view.SetButtons(match, mission);
            // Both flags are set last, which releases the presentation coroutine at its next frame
            // check.
            resultsPopulated = true;
            readyToPresent = true;
        }

        private void SetGachaReward(ItemVO item)
        {
            // Quest-manager gacha items get their image and label only after quests update. Other
            // gacha items read them straight from the product catalog.
            if (item.tag_ids.Contains(InventoryCategory.QUEST_MANAGER.id))
            {
                // The image and label stay unchanged until the UpdateQuests promise resolves and
                // this callback runs.
                questService.UpdateQuests(false, item).Then((success) => OnQuestsUpdated(success, item));
            }
            else
            {
                var product = productCatalogData[item.template_id];
                view.gachaImage.SetImage(product.image_url, bundledTextureLibrary);
                view.gachaRewardLabel.SetLabel(product.name);
            }
        }

        private void OnQuestsUpdated(bool success, ItemVO item)
        {
            // Uses the image and name of the first reward product of the quest found for the item.
            // When no quest is found, only a warning is logged.
            var quest = questService.GetQuestForItem(item.item_id);
            if (quest != null)
            {
                var product = questService.GetRewardProducts(quest.item_id)[0];
                view.gachaImage.SetImage(product.image_url, bundledTextureLibrary);
                view.gachaRewardLabel.SetLabel(product.name);
            }
            else
            {
                Logger.Warn("Quest is not found for item: " + item.item_id);
            }
        }

        private IEnumerator WaitForLeaderboard()
        {
            yield return new WaitForSeconds(3f); // wait 3s since we give a bit of a buffer to the leaderboard endpoint

            var currentModel = leaderboardService.GetCachedLeaderboard();
            view.SetLeaderboardRank(currentModel.userIndex + 1);
        }
        
        private void UpdateBalance()
        {
            // Before the balance is pushed, the info bar's currency view is set to update all
            // currencies, if the info bar is present.
            var infoBarView = uiPrefabService.GetViewById<InfoBarView>(ViewId.INFO_BAR);

            if (infoBarView != null)
            {
                infoBarView.currencyView.updateFilter = CurrencyUpdateFilter.UpdateAll;
            }
            
            if (updateBalanceSignal == null)
            {
                Logger.Error("No injected update balance signal");
                return;
            }
            
            // Nothing is dispatched when no results or no balance update are stored.
            if (results != null && results.balanceUpdate != null) 
            {
                updateBalanceSignal.Dispatch(results.balanceUpdate, false);
            }
        }

        //-- Sound --
        private void StopSound()
        {
            // Each non-null handle is stopped with no fade and set to null before the list is
            // cleared.
            for (var c = 0; c < activeAudioHandles.Count; c++)
            {
                if (activeAudioHandles[c] != null)
                {
                    audioService.StopFX(activeAudioHandles[c], 0.0f);
                    activeAudioHandles[c] = null;
                }
            }

            activeAudioHandles.Clear();
        }

        private void PlaySound(bool playWon)
        {
            // One random voice clip and one random music clip are picked from the view's win or
            // loss key arrays. Each non-null handle is recorded once so StopSound can stop it.
            AudioHandle voiceClipHandle = null;
            AudioHandle musicHandle = null;
            
            if (playWon)
            {
                voiceClipHandle = audioService.PlayRandomFX(view.audioKeysVictoryVoice, false);
                musicHandle = audioService.PlayRandomFX(view.audioKeysVictoryMusic, false);
            }
            else
            {
                voiceClipHandle = audioService.PlayRandomFX(view.audioKeysDefeatVoice, false);
                musicHandle = audioService.PlayRandomFX(view.audioKeysDefeatMusic, false);
            }

            if ((voiceClipHandle != null) && !activeAudioHandles.Contains(voiceClipHandle))
            {
                activeAudioHandles.Add(voiceClipHandle);
            }

            if ((musicHandle != null) && !activeAudioHandles.Contains(musicHandle))
            {
                activeAudioHandles.Add(musicHandle);
            }
        }

        //-- Trails --
        private void PlayCurrencyTrails()
        {
            // A panel is active only for a positive amount. With neither panel active, the info
            // bar is left alone and no trails play.
            var singleAwardSoft = view.softRewardPresentable.gameObject.activeSelf;
            var singleAwardHard = view.hardRewardPresentable.gameObject.activeSelf;

            if (!singleAwardSoft && !singleAwardHard) return;

            // The currency info bar is shown before the trail coroutine starts.
            setInfoBarVisibilitySignal.Dispatch(InfoBarVisibilityFlags.CurrencyInfo);

            StartCoroutine(PlayCurrencyTrailsCoroutine());
        }

        private IEnumerator PlayCurrencyTrailsCoroutine()
        {
            // Waits delayBeforeMoneyTrails (2 seconds by default) and hands the balance update to
            // the trails service. Then it plays a soft trail, waits 0.2 seconds and plays a hard
            // trail.
            yield return new WaitForSeconds(view.delayBeforeMoneyTrails);

            trailsService.SetUpdateBalance(results.balanceUpdate);

            // This uses activeInHierarchy instead of the activeSelf used above, so a panel under
            // an inactive parent gets no trail.
            if (view.softRewardPresentable.gameObject.activeInHierarchy)
            {
                var sourceItem = view.softRewardTrailSource.gameObject;
                trailsService.PlayProfileTrail(sourceItem, TrailType.SoftCurrency, dupSource: true);

                yield return new WaitForSeconds(0.2f);
            }

            if (view.hardRewardPresentable.gameObject.activeInHierarchy)
            {
                var sourceItem = view.hardRewardTrailSource.gameObject;
                trailsService.PlayProfileTrail(sourceItem, TrailType.HardCurrency, dupSource: true);
            }
        }
    }
}
