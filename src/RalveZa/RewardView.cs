/*
 * Fills a reward display from a product record or an inventory item, either as a currency (icon
 * plus amount) or as a plain text description. The texture, sprite and description widgets are
 * optional and null-checked. The amount label is used without a check, so it must be assigned.
 */
using strange.extensions.mediation.impl;
using RalveZa;

namespace RalveZa
{
    public class RewardView : View
    {
        #region Inspector
		public LocalizedLabel currencyAmountLabel;
		public UITexture currencyTexture;
		public UISprite currencySprite;
		public LocalizedLabel rewardTextDescription;
		public UITexture itemImageTexture;
		#endregion
		public void SetRewardRecord(ProductRecordVO record)
		{
			// A record that is not a currency shows its id through the description label and hides
			// every currency widget.
			if(CurrencyType.IsCurrencyType(record.id))
			{
				CurrencyType iconType = CurrencyType.GetTypeByProductId(record.id);
				SetCurrencyData(iconType, record.quantity);
			}
			else
			{
				if(rewardTextDescription != null)
				{
					rewardTextDescription.gameObject.SetActive(true);
					rewardTextDescription.SetLabel(record.id);
				}
				currencyAmountLabel.gameObject.SetActive(false);
				if(currencyTexture != null) currencyTexture.gameObject.SetActive(false);
				if(currencySprite != null) currencySprite.gameObject.SetActive(false);
			}
		}
		
		public void SetRewardByItem(ItemVO item)
		{
			// Only currency items change the display; any other item leaves it as it was.
			if(CurrencyType.IsCurrencyType(item.template_id))
			{
				CurrencyType iconType = CurrencyType.GetTypeByProductId(item.template_id);
				SetCurrencyData(iconType, (int)item.quantity);
			}
		}
		
		public void SetCurrencyData(CurrencyType currency, int amount)
		{
			if(rewardTextDescription != null) rewardTextDescription.gameObject.SetActive(false);
			if(currencyTexture != null)
			{
				currencyTexture.gameObject.SetActive(true);
				currencyTexture.mainTexture = currency.LoadCurrencyTexture();
			}
			if(currencySprite != null)
			{
				currencySprite.gameObject.SetActive(true);
				currencySprite.spriteName = currency.spriteName;
			}
			currencyAmountLabel.gameObject.SetActive(true);
			currencyAmountLabel.localizedText = amount.ToString();
		}
    }
}
