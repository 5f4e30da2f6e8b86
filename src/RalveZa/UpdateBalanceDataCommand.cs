/*
 * Applies item balances to the user's soft and hard currency, adding them when useIncrement is
 * true and replacing them otherwise. Unlike UpdateBalanceCommand, it never zeroes a currency that
 * is missing from the list and refreshes no view.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace RalveZa
{
    public class UpdateBalanceDataCommand : Command
    {
        [Inject]
        public List<ItemVO> balance { get; set; }
        [Inject]
        public bool useIncrement { get; set; }
        [Inject]
        public IUserModel userModel { get; set; }

        public override void Execute()
        {
            foreach (ItemVO vo in balance)
            {
                // The first tag selects the currency; items with any other first tag are skipped.
                if (vo.tag_ids[0] == CurrencyType.CURRENCY_SOFT)
                {
                    userModel.softBalance = useIncrement ? vo.quantity + userModel.softBalance : vo.quantity;
                }
                else if (vo.tag_ids[0] == CurrencyType.CURRENCY_HARD)
                {
                    userModel.hardBalance = useIncrement ? vo.quantity + userModel.hardBalance : vo.quantity;
                }
            }
        }
    }
}
