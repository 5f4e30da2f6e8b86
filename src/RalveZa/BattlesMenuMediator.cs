/*
 * Controls the battles menu, which has an active tab split into my-turn and their-turn lists and a
 * completed tab. Tab changes and match operations only mark a list dirty. LateUpdate then rebuilds
 * the dirty lists, so several refresh requests in one frame cost one rebuild. The completed-battle
 * badge count is updated at configuration and after each completed rebuild, and the custom button
 * opens the battle creation modal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace RalveZa
{
	public class BattlesMenuMediator : ListenerMediator
	{

		[Inject]
		public BattlesMenuView view { get; set; }

		[Inject]
		public IMatchService matchService { get; set; }

		[Inject]
		public IServerTimeService serverTimeService { get; set; }

		[Inject]
		public ICurrentMatchService currentMatchService { get; set; }

		[Inject]
		public INotificationService notificationService { get; set; }

		[Inject]
		public CustomMatchSelectedSignal customMatchSelectedSignal { get; set; }

		[Inject]
		public MatchOperationSignal matchOperationSignal { get; set; }

		[Inject]
		public INavigationService navigationService { get; set; }

		[Inject]
		public IBadgesService badgesService { get; set; }

		/// <summary>
		/// Set by the Refresh methods and cleared by the Populate methods in LateUpdate.
		/// </summary>
		bool activeMatchListIsDirty;
		bool completedMatchListIsDirty;
		FeatureLockState lockState;
		/// <summary>
		/// Chooses which list a match operation refreshes.
		/// </summary>
		bool completedTabSelected;

		/// <summary>
		/// Refresh requests are ignored while this is false or while the component is disabled.
		/// </summary>
		bool refreshNeeded = true;


		protected override void OnConfigReady()
		{
			base.OnConfigReady();
			refreshNeeded = true;
			navigationService.backButtonCommandEnabled = true;
			view.tabButtonContainerView.OnButtonChanged = OnTabChanged;

			badgesService.AddBadgeToContainer(BadgeConstants.BADGE_COMPLETED_BATTLES, view.completedBattlesTabButton.transform);
			badgesService.UpdateBadge(BadgeConstants.BADGE_COMPLETED_BATTLES, matchService.GetCompletedMatchesCount());

			RefreshActive();

			// One frame after setup, switches to the completed tab if there are completed matches.
			StartCoroutine(RefreshCompletedTab());
		}

		private IEnumerator RefreshCompletedTab()
		{	
			yield return null;
			if (matchService.GetCompletedMatchesCount() > 0)
			{
				view.completedBattlesTabButton.Select();
			}
		}

		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			RegisterListener(matchOperationSignal,OnMatchOperation);
			RegisterListener(view.customButtonInput.inputClickSignal, OnCustomBattle);
		}

		private void OnTabChanged(BaseRadioButtonView currentActiveTab, bool refresh)
		{
			if (currentActiveTab == view.activeBattlesTabButton)
			{
				completedTabSelected = false;
				RefreshActive();
			}
			else if (currentActiveTab == view.completedBattlesTabButton)
			{
				completedTabSelected = true;
				RefreshCompleted();
			}
		}


		public void OnCustomBattle(InputDetectable input)
		{
			navigationService.PushModalView(ViewId.BATTLE_CREATION);
		}


		/// <summary>
		/// The operation type and match are not inspected; whichever tab is selected is rebuilt.
		/// </summary>
		private void OnMatchOperation(OperationType opType, MatchVO matchVo)
		{
			if (completedTabSelected)
			{
				RefreshCompleted();
			}
			else
			{
				RefreshActive();
			}
		}

		private void RefreshActive()
		{
			if (!enabled || !refreshNeeded)
				return;
			activeMatchListIsDirty = true;
		}

		private void RefreshCompleted()
		{
			if (!enabled || !refreshNeeded)
				return;
			completedMatchListIsDirty = true;
		}

		private void RefreshBattleList(BattleListView battleListView, List<MatchVO> matches, Action<MatchVO> cellClickedDelegate = null)
		{
			var dataSource = battleListView.listViewDataSource;

			if (dataSource == null)
			{
				Logger.Warn("Data source of type BattlesListViewDataSource not found for gameObject: " + battleListView);
			}

			dataSource.SetData(matches);
			dataSource.OnCellClickedInputData = cellClickedDelegate;
			battleListView.Display();
		}

		private void OnLoadCurrentMatch(MatchVO match)
		{
			currentMatchService.LoadCurrentMatch(match, false);
		}

		private void OnTheirTurnClicked(MatchVO match)
		{
			// Nudging is allowed only once the nudge timer is at or before server time. For
			// example, a timer of 1000 at server time 1200 gives -200 and sends the nudge, while a
			// timer of 1300 at 1200 does nothing.
			if (match.nudge_timer - serverTimeService.GetServerTimeSinceEpoch() <= 0)
			{
				// The view's SetNudged is passed as the callback so the matching cell can show its
				// nudge state.
				notificationService.SendNudgePushNotification(match.match_id, view.theirTurnBattleListView.SetNudged);
			}
		}

		protected void LateUpdate()
		{
			// If both flags are set in one frame, the active lists are built first and the
			// completed section ends up visible.
			if (activeMatchListIsDirty)
			{
				PopulateActiveBattles();
			}
			if ((completedMatchListIsDirty))
			{
				PopulateCompeletedBattles();
				badgesService.UpdateBadge(BadgeConstants.BADGE_COMPLETED_BATTLES, matchService.GetCompletedMatchesCount());
			}
		}

		private void PopulateActiveBattles()
		{
			activeMatchListIsDirty = false;

			view.activeBattlesSection.SetActive(true);
			view.completedBattlesSection.SetActive(false);

			// My-turn cells load the match when clicked; their-turn cells try to send a nudge.
			RefreshBattleList(view.myTurnBattleListView, matchService.GetNonSkirmishMatchesWithYourTurn(), OnLoadCurrentMatch);
			RefreshBattleList(view.theirTurnBattleListView, matchService.GetNonSkirmishMatchesWithTheirTurn(), OnTheirTurnClicked);
		}

		private void PopulateCompeletedBattles()
		{
			completedMatchListIsDirty = false;

			view.activeBattlesSection.SetActive(false);
			view.completedBattlesSection.SetActive(true);

			RefreshBattleList(view.completedBattleListView, matchService.GetCompletedAndArchivedMatches(), OnLoadCurrentMatch);
		}
	}
}
