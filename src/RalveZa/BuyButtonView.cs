using strange.extensions.mediation.impl;

namespace RalveZa
{
	/// <summary>
	/// A button that buys one shop entry: its owner sets the entry and the shown cost, and a click
	/// asks for the purchase.
	/// </summary>
	public class BuyButtonView : View
	{
		[Inject]
		public PurchaseSignal purchaseSignal { get; set; }

		public BasicButtonWithCost purchaseButton;

		public PurchaseEntryData purchaseEntryData;

		protected override void Start()
		{
			base.Start();
			purchaseButton.onClickedSignal.AddListener(OnPurchaseClicked);
		}

		protected override void OnDestroy()
		{
			purchaseButton.onClickedSignal.RemoveListener(OnPurchaseClicked);
			base.OnDestroy();
		}

		private void OnPurchaseClicked(BasicButtonView button)
		{
			if (purchaseEntryData != null)
			{
				purchaseSignal.Dispatch(purchaseEntryData);
			}
		}
	}
}
