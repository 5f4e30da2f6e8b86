/*
 * Mediator for the matchmaker screen that shows or hides the view's content as it is presented or
 * hidden, and on config ready resets the view, fills it with the matchmaker service's queues, then
 * displays them.
 */
using UnityEngine;

namespace RalveZa {
    public class MatchmakerMediator : ListenerMediator {

		[Inject]
		public MatchmakerView view { get; set; }

		[Inject]
		public IMatchmakerService matchmakerService { get; set; }

		protected override void RegisterListeners() {
			base.RegisterListeners();
			// Both handlers are added when the mediator registers and removed when it is removed,
			// so they run only while it is attached.
			RegisterListener(view.viewPresentable.onPresenting, OnPresenting, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE);
			RegisterListener(view.viewPresentable.onHiding, OnHiding, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE);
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
