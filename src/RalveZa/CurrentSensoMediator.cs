/*
 * Opens the garage modal when the current senso view is clicked. The click is registered only if
 * the garage feature is unlocked and acknowledged and the view has an input detector.
 */
using UnityEngine;


namespace RalveZa
{
	public class CurrentSensoMediator : ListenerMediator
	{
		[Inject]
		public CurrentSensoView view {get; set;}
		
		[Inject]
		public IUnitInventoryService unitInventoryService {get; set;}

		[Inject]
		public INavigationService navigationService {get; set;}

		[Inject]
		public IFeatureLockingService featureLockingService {get; set;}

		protected override void OnConfigReady() {
		}
		
		protected override void RegisterListeners() {
			base.RegisterListeners();
			if (featureLockingService.IsUnlockedAndAcknowledged(FeatureLockConstants.FEATURE_GARAGE) && view.inputDetectable != null) {
				RegisterListener<InputDetectable>(view.inputDetectable.inputClickSignal, OnCurrentSensoClicked);
			}
		}	
		
		void OnCurrentSensoClicked(InputDetectable input) {
			navigationService.PushModalView(ViewId.CEOGARAGE);
		}
	}
}
