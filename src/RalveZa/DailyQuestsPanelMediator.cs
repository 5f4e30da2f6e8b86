/*
 * Drives the daily quests panel: it decides whether the panel shows the quest list, the checklist
 * or nothing, feeds the quests to the view's data source, and handles redeeming completed quests.
 * RefreshDailyQuests is the single redraw path. It runs on config ready, when the daily-quest
 * keycard is created, on quest notification refreshes, and after each successful redeem. Cell
 * clicks come back through OnQuestClicked, which the refresh installs on the data source. A redeem
 * locks generic input until the service answers.
 */
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.injector.api;


namespace RalveZa
{
    public class DailyQuestsPanelMediator : ListenerMediator
    {
		//
		// constants
		//
		const string KEYCARD_ID_USED = "daily_quest_enabled";
		
		//
		// injects
		//
        [Inject]
        public DailyQuestsPanelView view { get; set; }
        [Inject]
        public IQuestService questService { get; set; }
        [Inject]
        public ITravelTrailsService trailsService { get; set; }
        [Inject]
        public IInventoryService inventoryService { get; set; }
        [Inject]
        public IInputService inputService { get; set; }
        [Inject]
        public IInjectionBinder injectionBinder { get; set; }
        [Inject]
        public IBadgesService badgesService { get; set; }
        [Inject]
        public ShowGachaCardRevealSignal showGachaCardRevealSignal { get; set; }
        [Inject]
        public LocalKeycardCreatedSignal localKeycardCreatedSignal { get; set; }
        [Inject]
        public QuestServiceNotificationRefreshSignal questServiceNotificationRefreshSignal { get; set; }

	    /// <summary>
	    /// Shared by all instances. It is filled on the first completed-quest click and reused
	    /// afterwards.
	    /// </summary>
	    static AudioInfoVO audioInfo;
        [Inject]
        public IAudioService audioService { get; set; }

        // ============================================================= //
        // PUBLIC FUNCTIONS
        // ============================================================= //
        public DailyQuestsPanelMediator()
		{

		}

        protected override void RegisterListeners()
        {
            base.RegisterListeners();

			RegisterListener<string>( localKeycardCreatedSignal, OnKeycardCreated );
            RegisterListener(questServiceNotificationRefreshSignal, OnQuestNotifications);
		}

        protected override void OnConfigReady() 
        {
            base.OnConfigReady();

            RefreshDailyQuests(questService.DailyQuests());
        }

        private bool ShouldShowChecklist()
        {
            return questService.GetChecklistQuest() != null;
        }

		private void OnKeycardCreated(string id)
		{
			if (id == KEYCARD_ID_USED)
			{
                RefreshDailyQuests(questService.DailyQuests());
			}
		}

		private void OnQuestNotifications() 
		{
			RefreshDailyQuests(questService.DailyQuests());
		}

        // ============================================================= //
        // INTERNAL
        // ============================================================= //
        private void RefreshDailyQuests(List<QuestVO> quests)
        {
            // Without the keycard, the contents object is hidden and nothing else changes.
            if (!inventoryService.KeycardExists(KEYCARD_ID_USED))
            {
                view.contents.SetActive(false);
                return;

            }
            // The checklist replaces the list only visually; the quest cells below are still
            // populated.
            if (this.ShouldShowChecklist())
            {
                view.contents.SetActive(false);
                view.checkList.SetActive(true);
            }
            else
            {
                view.checkList.SetActive(false);
                view.contents.SetActive(true);
                questService.UpdateQuests(false, null);
            }

            // Adding in supply drop
            if(view.includeSupplyDrop) {
                // Inserts into the caller's list, so DailyQuests() must return a list that can be
                // changed. A missing list is replaced by a new one.
                QuestVO supplyDropQuest = questService.AnyLoginQuest();
                if(supplyDropQuest != null) {
                    if (quests == null)
                    {
                        quests = new List<QuestVO>();
                    }
                    quests.Insert(0, supplyDropQuest);
                }
            }

            // An empty result shows the countdown to the next daily quest and hides any existing
            // cells from last to first.
            if (quests == null || quests.Count == 0)
            {
                view.noQuestIndicator.SetActive(true);
                view.noQuestTimer.SetTimer(questService.GetTimeUntilNextDailyQuest());
                StartCoroutine(view.SetCellsVisibilityCoroutine(false));
            }
            else
            {
                StartCoroutine(view.SetCellsVisibilityCoroutine(true));
                view.noQuestIndicator.SetActive(false);

                // Fills the data source's [Inject] properties before SetData, because
                // TransformInputToOutputData calls the quest service and the product catalog
                // through them.
                injectionBinder.injector.Inject(view.dataSource);
                view.dataSource.SetData(quests);
                view.dataSource.OnCellClickedOutputData = OnQuestClicked;
                view.Populate();

                // Quests are marked as seen only while the panel is active in the hierarchy.
                if (gameObject.activeInHierarchy)
                {
                    questService.SetDailyQuestsViewedTag();
                }
                badgesService.UpdateKnownBadges();
            }
        }

        private void ToggleDailyQuests(bool open)
		{
			if (!view.presentableView.isVisible)
			{
				// The first time opening the view, clear the red notification dot.
                questService.SetDailyQuestsViewedTag();
			}
			view.presentableView.ToggleVisibility();
		}
		
		private void OnQuestClicked(DailyQuestCellView cellView, DailyQuestCellInfo info)
		{
			// Clicks on cells in any other state do nothing.
			if (info.questState == DailyQuestState.QuestStateCompleted)
			{
                // Plays the redeem sound. Its audio info is looked up once and cached in the
                // static field.
                this.audioService.PlayFX(DailyQuestsPanelMediator.audioInfo == null ? DailyQuestsPanelMediator.audioInfo = this.audioService.GetAudioInfo(795492574) : DailyQuestsPanelMediator.audioInfo);
				// Redeem quest.
				cellView.SetActivityIndicatorVisibility(true);
				// Input stays off until the redeem callback turns it back on, on both success and
				// failure.
				inputService.SetInputState(false, InputStateFlags.Generic);
				questService.RedeemQuest(info.questVO.item_id, delegate(List<ItemVO> balance, List<ItemVO> inventory_items, QuestVO redeemedQuest, bool success)
				{
					// The reward display and the Redeemed state apply only on success.
					inputService.SetInputState(true, InputStateFlags.Generic);
					if (!success)
					{
						cellView.SetActivityIndicatorVisibility(false);
						return;
					}
					if(!string.IsNullOrEmpty(info.gachaType)) {
                        // A card-pack reward shows the first item returned, if any.
                        if (inventory_items != null && inventory_items.Count > 0)
                        {
                            showGachaCardRevealSignal.Dispatch(inventory_items[0]);
                        }
					} else {
						// Any currency type other than soft plays the hard-currency trail.
						TrailType trailType = (info.rewardCurrencyType == CurrencyType.CURRENCY_SOFT) ? TrailType.SoftCurrency : TrailType.HardCurrency;
						// Animate the trail
						trailsService.SetUpdateBalance(balance);
						trailsService.PlayProfileTrail(cellView.rewardSprite.gameObject,
							trailType, dupSource: true, customSortOrderPanel: view.rendererLayerOrder.containingPanel);
					}

					// Marks this row as redeemed, so a later click on it no longer passes the
					// Completed check.
					info.questState = DailyQuestState.QuestStateRedeemed;
					cellView.SetActivityIndicatorVisibility(false);
                    cellView.SetRedeemed();

                    // Refresh the quest views
                    RefreshDailyQuests(questService.DailyQuests());

				});
			}
		}
    }
}
