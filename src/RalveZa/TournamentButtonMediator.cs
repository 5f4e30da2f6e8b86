/*
 * Shows or hides the tournament button and runs its countdown from the schedule of the leaderboard
 * named by the view. Once config is ready, the contents are hidden and the active leaderboards are
 * refreshed. On each result the button stays hidden until the tutorials-complete keycard exists,
 * then server time is compared with the pending, begin and end times to pick a hidden, imminent or
 * ongoing state. Every timer or retry ends in another refresh, so the check keeps looping. A click
 * returns to the leaderboard view or pushes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RalveZa
{
	public class TournamentButtonMediator : ListenerMediator
	{
		const long TIMER_MARGIN = 3000L; // +3sec. Server press release tools won't change time encoded on server instantaneously
		// so we need to give it a few seconds before it begins counting down
		
		[Inject]
		public TournamentButtonView view { get; set; }
		
		[Inject]
		public INavigationService navigationService { get; set; }
		
		[Inject]
		public ILeaderboardService leaderboardService { get; set; }
		
		[Inject]
		public IServerTimeService serverTimeService { get; set; }
		
		[Inject]
		public IInventoryService inventoryService { get; set; }
		
		[Inject]
		public LeaderboardResetButtonSignal leaderboardResetButtonSignal { get; set; }
		
		[Inject]
		public IRewardsService rewardsService { get; set; }

		protected override void OnConfigReady()
		{
			base.OnConfigReady();
			
			SetButtonState();
		}

		private void SetButtonState()
		{
			view.contents.SetActive(false);
			leaderboardService.RefreshActiveLeaderboards(OnLeaderboardsRefreshed, true);
		}
		
		private void OnLeaderboardsRefreshed(Dictionary<string, LeaderboardVO> leaderboards)
		{
			bool tutorialsCompleted = inventoryService.KeycardExists("tutorials_complete");
			
			if (!tutorialsCompleted)
			{
				view.contents.SetActive(false);
				return;
			}
			
			// A missing leaderboard hides the button and retries after 30 seconds.
			if (!leaderboards.ContainsKey(view.leaderboardType))
			{
				view.contents.SetActive(false);
				StartCoroutine(RefreshTimer(30, OnTimerExpire));
				Logger.Error("Strike Leaderboard missing error!");
				return;
			}
			
			
			// This runs only after the tutorial check has passed, so the button shows only when
			// tutorials are complete.
			view.contents.SetActive(true);
			long currentTimeMillis = serverTimeService.GetServerTimeSinceEpoch();
			
			long startTimeMillis = leaderboards[view.leaderboardType].date_pending;
			long activeTimeMillis = leaderboards[view.leaderboardType].date_begin;
			long endTimeMillis = leaderboards[view.leaderboardType].date_end;
			
			if(currentTimeMillis < startTimeMillis)
			{
				view.contents.SetActive(false);
				view.imminentGo.SetActive(false);
				view.ongoingGo.SetActive(false);
				// Milliseconds are converted to seconds for the wait; a pending time 10,000 ms
				// away waits (10000 + 3000) / 1000 = 13 seconds.
				StartCoroutine(RefreshTimer((startTimeMillis - currentTimeMillis + TIMER_MARGIN)/1000f, OnTimerExpire));
				Logger.Log("Strike Leaderboard inactive");
			}
			else if (currentTimeMillis < activeTimeMillis)
			{
				view.imminentGo.SetActive(true);
				view.ongoingGo.SetActive(false);
				// Counts down in milliseconds, including the margin, to the start of the active
				// period.
				view.timer.SetTimer(activeTimeMillis - currentTimeMillis + TIMER_MARGIN, OnTimerExpire, TimerFrequency.Seconds);
				Logger.Log("Strike Leaderboard pending");
			}
			else if (currentTimeMillis < endTimeMillis)
			{
				view.imminentGo.SetActive(false);
				view.ongoingGo.SetActive(true);
				// Counts down to the end of the active period; expiry triggers a refresh.
				view.timer.SetTimer(endTimeMillis - currentTimeMillis + TIMER_MARGIN, OnTimerExpire, TimerFrequency.Seconds);
				Logger.Log("Strike Leaderboard active");
			}
			else
			{
				Logger.Error("Strike Leaderboard time error!");
				view.contents.SetActive(false);
				StartCoroutine(RefreshTimer(30, OnTimerExpire));
			}
		}

		IEnumerator RefreshTimer(float time, OnTimerExpiration onTimerExpiration)
		{
			yield return new WaitForSeconds(time);
			onTimerExpiration();
		}

		private void OnTimerExpire()
		{
			leaderboardService.RefreshActiveLeaderboards(OnLeaderboardsRefreshed, true);
		}
		
		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			RegisterListener<BasicButtonView>(view.button.onClickedSignal, OnButtonClicked);
		}
		
		private void OnButtonClicked(BasicButtonView input)
		{
			// If the leaderboard is already on the stack, navigation pops back to it and presents
			// it again; otherwise it is pushed and flagged as the tournament window once the push
			// completes.
			if (navigationService.IsViewOnStack(ViewId.LEADERBOARD))
			{
                UINavigationInfo info = new UINavigationInfo(UINavigationOperationType.POPTO, ViewId.LEADERBOARD, true);
				navigationService.PerformNavigationOperation<LeaderboardView>(info);
				UIViewControllerMetaData meta = UIPrefabDataBase.ViewByViewId(ViewId.LEADERBOARD);
				meta.presentable.PresentView();
			}
            else
            {
                navigationService.PushView(ViewId.LEADERBOARD, true).Then(() =>
                {
                    // This runs after the push finishes, so the flag is set on the view then at
                    // the top of the stack.
                    if (navigationService != null)
                    {
                        BasePresentableView presentable = navigationService.GetTopViewMeta().presentable;
                        LeaderboardView leaderboardView = presentable.GetComponent<LeaderboardView>();
                        leaderboardView.isTournamentWindow = true;
                    }
                });
            }
		}
	}
}
