/*
 * Formats the hard and soft balances into their labels, updating only the labels that the current
 * filter allows.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	[RequireComponent(typeof(UIWidget))]
	public class InfoBarCurrencyView : View
	{
		public BasePresentableView presentableView;
		public ShopButtonView shopButton;
		public LocalizedLabel hardCurrencyLabel;
		public LocalizedLabel softCurrencyLabel;
		public GameObject hardCurrencyTrailImpactObject;
		public GameObject softCurrencyTrailImpactObject;

		public CurrencyUpdateFilter updateFilter { get; set; }

		public void UpdateCurrency(IUserModel userModel)
		{
			// Any filter other than UpdateAll, HardOnly or SoftOnly leaves both labels unchanged.
			if (updateFilter == CurrencyUpdateFilter.UpdateAll || updateFilter == CurrencyUpdateFilter.HardOnly)
			{
				// "N0" adds group separators and no decimals; for example, 1234567 becomes
				// 1,234,567 under an English culture.
				hardCurrencyLabel.localizedText = userModel.hardBalance.ToString ("N0");
			}

			if (updateFilter == CurrencyUpdateFilter.UpdateAll || updateFilter == CurrencyUpdateFilter.SoftOnly)
			{
				softCurrencyLabel.localizedText = userModel.softBalance.ToString("N0");
			}
		}
	}
}
