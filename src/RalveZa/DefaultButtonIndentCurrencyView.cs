/*
 * Fills a button's indent with a price and tints it by whether the player can pay. Soft and hard
 * prices show the amount with a small currency sprite, while US-dollar prices show a formatted
 * amount and no icon. The overloads that take a flag store it before forwarding. Every path that
 * changes the content ends in UpdateVisuals, which picks the label colour from the currency kind
 * and the funds flag and sets the insufficient-funds sprite's colour.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZeroFormatter;
using System.Globalization;

namespace RalveZa
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(UIWidget))]
    public class DefaultButtonIndentCurrencyView : DefaultButtonIndentContentView, IVisualUpdatable
    {
        private const float TWEEN_DURATION = 0.08f;

        [Header("Currency")]
        public bool hasSufficientFunds = true;
        public VisualType visualType;
        public UISprite insufficientFundsSprite;

        public void SetCurrencyContent(Dictionary<string, int> price)
        {
            // Takes the first entry with a positive amount, in the dictionary's enumeration order.
            // If there is none, FirstOrDefault yields a default pair whose Value is 0, and the
            // view is left as it was.
            var firstEntry = price.FirstOrDefault(kv => kv.Value > 0);

            if (firstEntry.Value == 0)
            {
                return;
            }

            SetCurrencyContent(CurrencyType.GetTypeById(firstEntry.Key), firstEntry.Value);
        }

        public void SetCurrencyContent(Dictionary<string, int> price, bool hasSufficientFunds)
        {
            this.hasSufficientFunds = hasSufficientFunds;
            SetCurrencyContent(price);
        }

        public void SetCurrencyContent(CurrencyType type, int value)
        {
            // A type that matches none of the three cases leaves the label and icon untouched but
            // is coloured as real money.
            visualType = VisualType.Real;
            if (type == CurrencyType.CURRENCY_HARD.id)
            {
                visualType = VisualType.Hard;
                label.SetLabel(value.ToString());
                icon.spriteName = type.textureName + "_small";
            }
            else if (type == CurrencyType.CURRENCY_SOFT.id)
            {
                visualType = VisualType.Soft;
                label.SetLabel(value.ToString());
                icon.spriteName = type.textureName + "_small";
            }
            else if (type == CurrencyType.CURRENCY_USD.id)
            {
                visualType = VisualType.Real;
                // Values are in cents, so 499 becomes 4.99 formatted as US dollars.
                label.localizedText = (value / 100.0f).ToString("C", CultureInfo.GetCultureInfo("en-US"));
                // Clearing the atlas and anchor and shrinking the icon to 0 by 0 leaves no visible
                // icon, so the label alone carries the dollar price.
                icon.atlas = null;
                icon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
                icon.width = 0;
                icon.height = 0;
                icon.SetAnchor(null);
            }

            UpdateVisuals();
        }

        public void SetCurrencyContent(CurrencyType type, int value, bool hasSufficientFunds)
        {
            this.hasSufficientFunds = hasSufficientFunds;
            SetCurrencyContent(type, value);
        }

        public void UpdateVisuals()
        {
            // Real money keeps the CurrencyReal colour whatever the funds flag says. The
            // insufficient-funds sprite switches between None and Cancel, and both colour changes
            // are tweened over 0.08 seconds.
            ColorID colorToUse = ColorID.CurrencyReal;

            if (visualType == VisualType.Hard)
            {
                colorToUse = hasSufficientFunds ? ColorID.CurrencyHard : ColorID.CurrencyHardInsufficient;
            }
            else if (visualType == VisualType.Soft)
            {
                colorToUse = hasSufficientFunds ? ColorID.CurrencySoft : ColorID.CurrencySoftInsufficient;
            }

            GUIUtils.SetActiveColorSwatch(label.label, colorToUse, true, TWEEN_DURATION);
            GUIUtils.SetActiveColorSwatch(insufficientFundsSprite, hasSufficientFunds ? ColorID.None : ColorID.Cancel, true, TWEEN_DURATION);
        }

        public enum VisualType
        {
            Soft,
            Hard,
            Real
        }
    }
}
