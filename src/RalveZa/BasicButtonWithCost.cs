/*
 * Extends the basic button with a price display. SetFree, SetRealCostContent and the
 * SetCostContent overloads immediately set the label text, currency icon, label position and
 * currencyType, then set isDirty. The overridden UpdateValues, run from Update, shows or collapses
 * the cost container and colours the price by currency type and hasSufficientFunds. The click
 * sound also depends on hasSufficientFunds and switches to insufficientFundsAudioKey when funds
 * are short.
 */
namespace RalveZa
{
	using UnityEngine;
	using System.Collections.Generic;
	using System.Linq;
	using System.Globalization;

	[ExecuteInEditMode]
	[RequireComponent(typeof(UISoundPlayer))]
	public class BasicButtonWithCost : BasicButtonView
	{
		[Inject]
		public IUserModel userModel { get; set; }

		public UIWidget costContainer;
		public UISprite currencySprite;

		public LocalizedLabel costLabel;

		public GameObject insufficientVisualGameObject;

		public Transform priceWithIconPositionMarker;
		public Transform priceWithoutIconPositionMarker;

		[Header("Cost Container")]
		public bool costVisible = true;

		public bool hasSufficientFunds = true;

		public bool isFree;

		private CurrencyVisualType currencyType;

		//audio
		[AudioKeyHashProperty]
		public int insufficientFundsAudioKey = 0;

		public void SetCostVisible(bool visible)
		{
			costVisible = visible;
			isDirty = true;
		}

		/// <summary>
		/// Hides the currency icon and moves the label to the icon-less marker, if one is set.
		/// </summary>
		public void SetFree(string costText = "FREE")
		{
			Transform anchor = priceWithoutIconPositionMarker;

			costLabel.SetLabel(costText);
			currencySprite.gameObject.SetActive(false);

			if(anchor != null)
				costLabel.transform.localPosition = anchor.localPosition;

			isFree = true;
			isDirty = true;
		}

		public void SetCostContent(Dictionary<string, int> price, bool hasSufficientFunds = true, bool isFree = false)
		{
			this.hasSufficientFunds = hasSufficientFunds;
			this.isFree = isFree;

			// isFree overrides the funds flag, so a free price is never drawn in the insufficient
			// colours.
			if(isFree)
			{
				this.hasSufficientFunds = true;
				SetFree("FREE");
				return;
			}

			// Only the first entry with a positive amount is shown, and other currencies in the
			// dictionary are ignored. When no amount is positive, FirstOrDefault returns the
			// default pair with a null key and 0, which falls into the branch below and displays
			// hard currency at 0.
			KeyValuePair<string, int> entry = price.FirstOrDefault(kv => kv.Value > 0);

			if(entry.Value == 0)
			{
				this.hasSufficientFunds = true;

				//Free;
				if (!string.IsNullOrEmpty(entry.Key))
				{
					SetCostContent(CurrencyType.GetTypeById(entry.Key), 0);
				}
				else
				{
					SetCostContent(CurrencyType.CURRENCY_HARD, 0);
				}
				return;
			}

			SetCostContent(CurrencyType.GetTypeById(entry.Key), entry.Value);
		}

		public void SetCostContent(CurrencyType type, int value, bool hasSufficientFunds)
		{
			this.hasSufficientFunds = hasSufficientFunds;

			SetCostContent(type, value);
		}

		public void SetRealCostContent(string localizedPrice)
		{
			currencyType = CurrencyVisualType.Real;

			Transform anchor = priceWithoutIconPositionMarker;
			// Assigns localizedText directly instead of calling SetLabel. The Real type makes
			// UpdateValues use the real-currency swatch.
			costLabel.localizedText = localizedPrice;
			currencySprite.gameObject.SetActive(false);

			if(anchor != null)
				costLabel.transform.localPosition = anchor.localPosition;


			GUIUtils.UpdateAnchorsInAllChildren(widget.gameObject);

			isDirty = true;
		}

		public void SetCostContent(CurrencyType type, int value)
		{
			// Without the container or label, nothing is changed and an error is logged.
			if(costContainer == null || costLabel == null)
			{
				Debug.LogError("Cost ui elements not setup");
				return;
			}

			//Defaults
			currencyType = CurrencyVisualType.Real;
			currencySprite.gameObject.SetActive(true);
			Transform anchor = priceWithIconPositionMarker;
			//---

			if(type.id == CurrencyType.CURRENCY_HARD.id)
			{
				currencyType = CurrencyVisualType.Hard;
				costLabel.SetLabel(value.ToString());
				currencySprite.spriteName = type.textureName + "_small";
			}
			else if(type.id == CurrencyType.CURRENCY_SOFT.id)
			{
				currencyType = CurrencyVisualType.Soft;
				costLabel.SetLabel(value.ToString());
				currencySprite.spriteName = type.textureName + "_small";
			}
			else if(type.id == CurrencyType.CURRENCY_USD.id)
			{
				currencyType = CurrencyVisualType.Real;

				// The value is in cents. For example, 499 becomes 4.99, formatted as US dollars
				// currency.
				string localizedPrice = (value / 100f).ToString("C", new CultureInfo("en-US"));
				costLabel.SetLabel(localizedPrice);

				currencySprite.gameObject.SetActive(false);
				anchor = priceWithoutIconPositionMarker;
			}

			if(anchor != null)
				costLabel.transform.localPosition = anchor.localPosition;

			GUIUtils.UpdateAnchorsInAllChildren(widget.gameObject);

			isDirty = true;
		}

		public override void UpdateValues()
		{
			base.UpdateValues();

			if(costVisible) //Cost container visible
			{
				if(costContainer == null || costLabel == null || label == null)
				{
					// A missing container, cost label or main label turns costVisible off until
					// SetCostVisible sets it again.
					costVisible = false;
				}
			}

			if(costVisible)
			{
				costContainer.transform.localScale = Vector3.one;
				costContainer.gameObject.SetActive(true);
				label.UpdateAnchors();

				ColorID costColorSwatch = ColorID.CurrencyReal; //Default swatch for real currency

				if(currencyType == CurrencyVisualType.Hard)
				{
					costColorSwatch = hasSufficientFunds ? ColorID.CurrencyHard : ColorID.CurrencyHardInsufficient;
				}
				else if(currencyType == CurrencyVisualType.Soft)
				{
					costColorSwatch = hasSufficientFunds ? ColorID.CurrencySoft : ColorID.CurrencySoftInsufficient;
				}

				costLabel.SetActiveColorSwatch(costColorSwatch, true, stateTweenDuration);
			}
			else
			{
				if(costContainer != null)
				{
					costContainer.gameObject.SetActive(false);
					// The container is deactivated and also squashed to zero width, and the main
					// label re-anchors after either change.
					costContainer.transform.localScale = new Vector3(0f, 1f, 1f);
				}
				if(label != null)
					label.UpdateAnchors();
			}
		}

		protected override void PlayButtonSound()
		{
			if(hasSufficientFunds)
			{
				base.PlayButtonSound();
			}
			else
			{
				PlaySound(insufficientFundsAudioKey);
			}
		}

		public virtual void PlayButtonSoundWithSufficientFunds(bool sufficientFunds)
		{
			// Temporarily forces sound on and uses the given funds state, plays the click sound,
			// then restores both fields. For example, a silent button that has funds plays the
			// insufficient sound when passed false.
			bool oldHasSuffFunds = hasSufficientFunds;
			bool oldSilent = isSilent;

			isSilent = false;
			hasSufficientFunds = sufficientFunds;

			PlayButtonSound();

			isSilent = oldSilent;
			hasSufficientFunds = oldHasSuffFunds;
		}

		public enum CurrencyVisualType
		{
			Soft,
			Hard,
			Real
		}
	}
}
