/*
 * Routes the popup view's upgrade, cancel and use inputs, plus the global unit-upgraded signal, to
 * their handlers. Each listener is added when the mediator registers and removed when it is
 * removed.
 */
namespace RalveZa
{
	using UnityEngine;

	public class UnitMoreInfoMediator : ListenerMediator
	{
		[Inject]
		public UnitMoreInfoView view { get; set; }

		[Inject]
		public UnitUpgradedSignal unitUpgradedSignal { get; set; }

		[Inject]
		public UnitDeckButtonSelectedSignal unitDeckButtonSelectedSignal { get; set; }

		protected override void RegisterListeners()
		{
			base.RegisterListeners();
			this.RegisterListener( view.upgradeButton.onClickedSignal, view.OnButtonClicked, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE );
			this.RegisterListener( view.cancelInputDetectable.inputClickSignal, view.OnCancelClicked, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE );
			this.RegisterListener( view.useInputDetectable.inputClickSignal, OnUseClicked, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE );
			
			this.RegisterListener( this.unitUpgradedSignal, this.view.OnUnitUpgrade, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE );
		}

		/// <summary>
		/// Does nothing unless a deck button has been associated. Otherwise it marks that card as
		/// used in the deck and dispatches it. It then runs the view's cancel path, which undoes
		/// the brick and camera changes, and deactivates this object.
		/// </summary>
		private void OnUseClicked( InputDetectable input )
		{
			if( view.associatedButton != null )
			{
				view.associatedButton.collectionButton.UseInDeck();

				this.unitDeckButtonSelectedSignal.Dispatch( view.associatedButton );
				view.OnCancelClicked( input );
				this.gameObject.SetActive( false );
			}
		}
	}
}
