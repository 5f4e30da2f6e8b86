using UnityEngine;

namespace RalveZa {
    public class MatchmakerMediator : ListenerMediator {

		[Inject]
		public MatchmakerView view { get; set; }

		[Inject]
		public IMatchmakerService matchmakerService { get; set; }

		protected override void RegisterListeners() {
			base.RegisterListeners();
			RegisterListener(view.viewPresentable.onPresenting, OnPresenting, ListenerMediationEvent.EventType.ON_ATTACH, ListenerMediationEvent.RecieverType.SELF);
			RegisterListener(view.viewPresentable.onHiding, OnHiding, ListenerMediationEvent.EventType.ON_ATTACH, ListenerMediationEvent.RecieverType.SELF);
		}

		void OnPresenting() {
			view.PresentContent();
		}

		void OnHiding() {
			view.HideContent();
		}
		
		/// <summary>
		/// Rebuilt from the service on every config so old queues are cleared first.
		/// </summary>
		protected override void OnConfigReady() {
			base.OnConfigReady();

			view.ResetMatchmaker();
			view.PopulateMatchmakerData(matchmakerService.GetMatchmakerQueues());
			view.DisplayMatchmakerItems();
		}
	}
}
