/*
 * Rebuilds the news list when the config is ready. It sends the player to the home screen on
 * cancel, on a background tap, or when a reward window is dismissed. Each news item gets a fresh
 * entry from the prefab. The entry is injected by hand before Init and marked viewed right away;
 * badges are refreshed after the loop.
 */
using UnityEngine;

namespace RalveZa
{
	public class MessagePortalMediator : ListenerMediator
	{
		[Inject] public MessagePortalView view { get; set; }
		[Inject] public IMessagePortalService messagePortalService { get; set; }
		[Inject] public ShowHomeSignal goToHQMenuSignal { get; set; }
		[Inject] public RewardWindowDismissedSignal rewardWindowDismissedSignal {get;set;}  
		[Inject] public IPauseDetectionService pauseDetectionService { get; set; }
		[Inject] public IBadgesService badgesService { get; set; }
		[Inject] public strange.extensions.injector.api.IInjectionBinder injectionBinder { get; set; }

		protected override void OnConfigReady()
		{
			base.OnConfigReady();

			RefreshNewsItems();
		}

		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			RegisterListener<InputDetectable>(view.cancelInputDetectable.inputClickSignal, OnCancelPressed);
			RegisterListener<InputDetectable>(view.bgInputDetectable.inputClickSignal, OnCancelPressed);
			RegisterListener(rewardWindowDismissedSignal, OnRewardCollected);
		}

		private void RefreshNewsItems()
		{
			var newsItems = messagePortalService.GetFilteredNewsItems();
		
			// Destroy the existing entries.
            GameObjectUtil.DestroyAllChildren(view.newItemGrid.transform);

			// Create an entry object for each news item.
			foreach (var newsItem in newsItems)
			{
				var newsItemEntry = NGUITools.AddChild(view.newItemGrid.gameObject, view.newsItemEntry);
				var newsItemEntryMediator = newsItemEntry.GetComponent<MessagePortalEntryView>();
				// Entries created at runtime need this: Init uses the injected product, time and
				// signal services.
				injectionBinder.injector.Inject(newsItemEntryMediator);
				newsItemEntryMediator.Init(newsItem);

				// Items count as viewed as soon as they are listed, before any tap.
				messagePortalService.SetAsViewed(newsItem);
			}

			view.newItemGrid.repositionNow = true;
			badgesService.UpdateKnownBadges();
		}

		private void OnCancelPressed(InputDetectable input)
		{
			GoToHQ();
		}

		private void GoToHQ()
		{
			// Let the system know we purposefully want to stay in the app
			pauseDetectionService.ResetPauseDetection();
			goToHQMenuSignal.Dispatch();
		}

		private void OnRewardCollected()
		{
			GoToHQ();
		}
	}
}
