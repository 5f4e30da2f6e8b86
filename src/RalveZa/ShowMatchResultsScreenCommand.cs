/*
 * Shows the match results screen, skipping the dispatch while a results screen is being presented
 * or is already on top. Currency updates on the info bar are turned off first. PvP results without
 * inventory items take their rewards from the match service if it has them. If not, they wait for
 * the reward signal after a forced notification pull. Every other case shows the screen directly,
 * and the results view is filled once its modal push completes.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
	public class ShowMatchResultsScreenCommand : Command
	{
		/// <summary>
		/// Static, so it applies to all instances. It is set when the push starts and cleared when
		/// the push completes, and any dispatch in between returns early.
		/// </summary>
		private static bool resultsIsBeingPresented = false;

		[Inject]
		public ResultsScreenParams paramResultsScreen { get; set; }

		[Inject]
		public INavigationService navigationService { get; set; }

		[Inject]
		public IMatchService matchService { get; set; }

		[Inject]
		public RewardReceiveSignal rewardReceiveSignal { get; set; }

		[Inject]
		public INotificationService notificationService { get; set; }

        [Inject]
        public IUIPrefabService uiPrefabService { get; set; }
		public override void Execute()
		{
            if (resultsIsBeingPresented || navigationService.IsViewOnTop(ViewId.RESULTS))
            {
                return;
            }
            
            Retain();

            var infoBar = uiPrefabService.GetViewById<InfoBarView>(ViewId.INFO_BAR);
            if (infoBar != null)
            {
                infoBar.currencyView.updateFilter = CurrencyUpdateFilter.None;
            }

			if (paramResultsScreen.inventoryItems == null && paramResultsScreen.match.type == MatchType.PVP)
			{
				if (matchService.matchRewardData != null)
				{
					paramResultsScreen.inventoryItems = matchService.matchRewardData.added;
					paramResultsScreen.balanceUpdate = matchService.matchRewardData.balance_update;
					ShowResultScreen();
				}
				else
				{
					// Empty lists keep both fields non-null until the rewards arrive.
					paramResultsScreen.inventoryItems = new System.Collections.Generic.List<ItemVO>();
					paramResultsScreen.balanceUpdate = new System.Collections.Generic.List<ItemVO>();
					
					// Added once, so only the first reward signal after this point fills the
					// results.
					rewardReceiveSignal.AddOnce(OnRewadsReceived);
					notificationService.ForceNotificationPull();
				}
			}
			else
			{
				ShowResultScreen();
			}
		}
		
		private void OnRewadsReceived(RewardData rewardData)
		{
			paramResultsScreen.inventoryItems = rewardData.added;
			paramResultsScreen.balanceUpdate = rewardData.balance_update;
			ShowResultScreen();
		}
		
		private void ShowResultScreen()
		{
			resultsIsBeingPresented = true;
			navigationService.PushModalView<MatchResultsScreenMediator>(ViewId.RESULTS)
			    .Then((MatchResultsScreenMediator results) => 
				{
					results.PopulateResultsScreen(paramResultsScreen);
					resultsIsBeingPresented = false;
					Release();
				});
			
		}
	}
}
