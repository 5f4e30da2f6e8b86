/*
 * Renders one daily-quest slot from a DailyQuestCellInfo and switches it between three layouts:
 * active quest content, the waiting timer, or fully hidden. Init picks the layout from questState,
 * fills the labels, reward and progress, and then calls SetVisualState for active quests.
 * SetToWaiting and SetToInvisible set up the other two layouts. The timer field is copied from the
 * info in Init and later handed to the wait timer by SetToWaiting, so Init must run before
 * SetRedeemed or SetToWaiting.
 */
using UnityEngine;

namespace RalveZa
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(UIWidget))]
    [RequireComponent(typeof(BasicButtonView))]
    public class DailyQuestCellView : CellView<DailyQuestCellInfo>
    {
		
		[Header("Button")]
		public BasicButtonView buttonView;
		
		[Header("Content")]
		public BasePresentableView contentPresentable;
		public GameObject backgroundItem;
		public LocalizedLabel titleLabel;
		public LocalizedLabel descriptionLabel;
		public UIWidget actionContainer;
		public BasePresentableView collectPresentable;
		public UISprite buttonArrowSprite;
		public UISprite rewardSprite;
		public BundledImageView rewardImageView;
		public LocalizedLabel rewardLabel;
		public BasePresentableView newPresentable;
		public LocalizedLabel progressLabel;
		public UIWidget progressBar;
		public TriggerIDComponent triggerID;
		public TimerView questTimer;
		public GameObject activityIndicator;
		
		[Header("Tooltip")]
		public ToolTipConfigView tooltipConfig;

		[Header("Waiting")]
		public BasePresentableView waitPresentable;
		public TimerView waitTimer;

        [Inject]
        public IBundledTexturesLibrary bundledTextureLibrary { get; set; }
        
		public BasePresentableView presentable
	    {
	        get { return buttonView.presentableView; }
	    }

        /// <summary>
        /// Timer value copied by the last Init. It stays -1 until then, and SetToWaiting passes it
        /// to waitTimer.
        /// </summary>
        private int timer = -1;
		
	    public override void Init(DailyQuestCellInfo questInfo)
	    {
			name = "quest_cell_" + (questInfo.questVO != null ? questInfo.questVO.id : "EMPTY");
			
			// Empty and Invisible are the only states that count as disabled here. Every other
			// state, including OnTimer and Redeemed, shows content first, and SetVisualState then
			// moves Redeemed to the waiting layout.
			bool questEnabled = (questInfo.questState != DailyQuestState.QuestStateEmpty && questInfo.questState != DailyQuestState.QuestStateInvisible);
			
			triggerID.Init("button_quest_cell_" + questInfo.description);
            buttonView.SetButtonEnabled(questEnabled);
			backgroundItem.SetActive(true);
			contentPresentable.gameObject.SetActive(questEnabled);
			waitPresentable.gameObject.SetActive(!questEnabled);
			
            // Clears any spinner left from an earlier redeem. When the indicator exists, this also
            // re-enables the button, and the Empty and Invisible branches below disable it again.
            SetActivityIndicatorVisibility(false);
            
            timer = questInfo.timer;
			if (questEnabled) 
			{
				if (tooltipConfig != null)
				{
					// The title is a single space rather than empty text. The tooltip's visibility
					// in SetVisualState depends only on textLocString.
					tooltipConfig.titleLocString = " ";
					tooltipConfig.textLocString = questInfo.description;
				}

				titleLabel.SetLabel(questInfo.name);
				descriptionLabel.SetLabel(questInfo.description);

				SetReward(questInfo.gachaType, questInfo.rewardCurrencyType, questInfo.rewardCurrencyQuantity);
				SetProgress(questInfo.progress, questInfo.goal);
				
				SetVisualState(questInfo.questState);

				if (questInfo.questState == DailyQuestState.QuestStateOnTimer)
				{
					questTimer.SetTimer(questInfo.timer);
				}
			}
			else if (questInfo.questState == DailyQuestState.QuestStateEmpty)
			{
				SetToWaiting();
			}
			else
			{
				SetToInvisible();
			}
	    }


		public void SetVisualState(DailyQuestState state)
		{
			bool completed = (state == DailyQuestState.QuestStateCompleted);
			bool newQuest = (state == DailyQuestState.QuestStateNew);
			bool wasViewed = (state == DailyQuestState.QuestStateNew || state == DailyQuestState.QuestStateStarted);
			// Empty is grouped with Redeemed, so both drop to the waiting layout in the branch
			// below.
			bool redeemed = (state == DailyQuestState.QuestStateRedeemed || state == DailyQuestState.QuestStateEmpty);
			bool onTimer = state == DailyQuestState.QuestStateOnTimer;
			
			actionContainer.gameObject.SetActive(false);
			buttonView.SetHighlightActive(completed);
			collectPresentable.SetVisible(false);
			progressLabel.gameObject.SetActive(!onTimer && !completed);
			// The tooltip only shows for New or Started quests that have a description.
			// tooltipConfig is optional, as in Init.
			if (tooltipConfig != null) tooltipConfig.gameObject.SetActive(wasViewed && !string.IsNullOrEmpty(tooltipConfig.textLocString));
			
			newPresentable.SetVisible (newQuest, true);
			
			if(redeemed)
			{
				// Redeemed quest
				newPresentable.HideView(true);
				SetToWaiting();
			}
			else if(completed)
			{
				newPresentable.HideView(true);
				collectPresentable.PresentView(true);
				progressLabel.gameObject.SetActive(false);

			}
		}

        public void SetRedeemed()
        {
            SetToWaiting();
        }

		/// <summary>
		/// Shared by the Empty and Redeemed paths. It disables the button, hides the content and
		/// presents the wait view with the timer that Init stored.
		/// </summary>
		public void SetToWaiting()
		{
			buttonView.SetButtonEnabled(false);
			contentPresentable.gameObject.SetActive(false);
			waitPresentable.PresentView();
			waitTimer.SetTimer(timer);
		}

		public void SetToInvisible()
		{
			buttonView.SetButtonEnabled(false);
			backgroundItem.SetActive(false);
			contentPresentable.gameObject.SetActive(false);
			waitPresentable.gameObject.SetActive(false);
		}

		/// <summary>
		/// Without an activityIndicator this does nothing, not even a button change. With one, the
		/// button is enabled exactly when the spinner is hidden.
		/// </summary>
		public void SetActivityIndicatorVisibility(bool visible)
		{
			if (activityIndicator != null)
			{
				activityIndicator.SetActive(visible);
				buttonView.SetButtonEnabled(!visible);
			}
		}

		public void SetReward(string gachaType, CurrencyType type, int amount) 
		{
			// A non-empty gachaType means a card-pack reward. Its image is loaded through the
			// texture library, and the currency sprite and amount label are hidden.
			if (!string.IsNullOrEmpty(gachaType)) {
				rewardImageView.gameObject.SetActive (true);
                this.rewardImageView.SetImage( gachaType, this.bundledTextureLibrary );

				rewardSprite.gameObject.SetActive (false);
				rewardLabel.gameObject.SetActive (false);
			} else {
				rewardSprite.gameObject.SetActive (true);
				rewardLabel.gameObject.SetActive (true);
				// The sprite is switched by substring replacement, so the name changes only if it
				// contains "soft" or "hard". For example, "reward_soft" becomes "reward_hard" for
				// hard currency.
				string rewardSpriteName = rewardSprite.spriteName;
				rewardSprite.spriteName = (type == CurrencyType.CURRENCY_HARD) ? rewardSpriteName.Replace("soft", "hard") : rewardSpriteName.Replace("hard", "soft");
				GUIUtils.SetActiveColorSwatch(rewardSprite, type == CurrencyType.CURRENCY_HARD ? ColorID.DailyQuestUnlockHardBackground : ColorID.DailyQuestUnlockSoftBackground);
				// N0 formats with group separators and no decimals, for example 12500 as "12,500"
				// in an English culture.
				rewardLabel.localizedText = amount.ToString("N0");
				rewardImageView.gameObject.SetActive (false);
			}
		}

		public void SetProgress(int progress, int goal)
		{
			// A zero goal hides the bar and blanks the label, which also keeps the division below
			// from running with a zero divisor.
			if (goal == 0)
			{
				progressLabel.localizedText = " ";
				progressBar.alpha = 0;
			}
			else 
			{
				progressLabel.localizedText = string.Format("{0}/{1}", progress, goal);
				// The ratio is clamped to [0.01, 1]: 3 of 10 gives 0.3, 0 of 10 gives a 0.01
				// sliver, and 12 of 10 stays at 1. The result sets the bar's right anchor as a
				// fraction of its target.
				float progressPercentage = 	Mathf.Clamp( (float)progress / goal, 0.01f, 1);
				progressBar.alpha = 1;
				progressBar.rightAnchor.relative  = progressPercentage;
			}
		}

    }
}
