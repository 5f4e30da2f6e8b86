/*
 * Applies a list of item balances to the user's soft and hard currency, then refreshes the info
 * bar's currency display if that view exists. With useIncrement, each matching item is added to
 * the current balance. Without it, each balance is replaced, and a currency missing from the list
 * is reset to zero.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace RalveZa
{
    public class UpdateBalanceCommand : Command
    {
        [Inject]
        public List<ItemVO> balance { get; set; }
        [Inject]
        public bool useIncrement { get; set; }
        [Inject]
        public IUserModel userModel { get; set; }
        [Inject]
        public IUIPrefabService uiPrefabService { get; set; }

        public override void Execute()
        {
            bool hasSoftCurrency = false;
            bool hasHardCurrency = false;

            foreach (ItemVO vo in balance)
            {
                // Only the first tag decides the currency, and items with any other first tag are
                // ignored; an item with no tags makes this index throw.
                if (vo.tag_ids[0] == CurrencyType.CURRENCY_SOFT)
                {
                    // Example: with a balance of 100 and an item of 30, increment gives 130 and
                    // replace gives 30; when items repeat, replace keeps the last one.
                    userModel.softBalance = useIncrement ? vo.quantity + userModel.softBalance : vo.quantity;
                    hasSoftCurrency = true;
                }
                else if (vo.tag_ids[0] == CurrencyType.CURRENCY_HARD)
                {
                    userModel.hardBalance = useIncrement ? vo.quantity + userModel.hardBalance : vo.quantity;
                    hasHardCurrency = true;
                }
            }

            // In replace mode the list is treated as the full balance; for example, a list with
            // only soft currency sets hardBalance to 0.
            if (!useIncrement)
            {
                // If no tag_id, then use RESET type
                if (!hasSoftCurrency)
                {
                    userModel.softBalance = 0;
                }

                if (!hasHardCurrency)
                {
                    userModel.hardBalance = 0;
                }
            }

            InfoBarView infoBarView = uiPrefabService.GetViewById<InfoBarView>(ViewId.INFO_BAR);
            // When the info bar is absent, only the model changes.
            if (infoBarView != null)
            {
                infoBarView.currencyView.UpdateCurrency(userModel);
            }
        }
    }
}
