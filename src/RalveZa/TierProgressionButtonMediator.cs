
/*
 * Forwards a tier button click as the tier's name on the shared tier-clicked signal, which
 * TierProgressionMediator handles by switching the displayed tier.
 */
namespace RalveZa {
	public class TierProgressionButtonMediator : ListenerMediator
	{
		[Inject]
		public TierProgressionButtonView view { get; set; }

		[Inject]
		public TierButtonClickedSignal onTierButtonClickedSignal { get; set; }

		protected override void RegisterListeners ()
		{
			base.RegisterListener<BasicButtonView> (view.baseButton.onClickedSignal, OnButtonClick);
		}


		private void OnButtonClick(BasicButtonView button)
		{
			onTierButtonClickedSignal.Dispatch(view.tierData.name);
		}

	}
}
