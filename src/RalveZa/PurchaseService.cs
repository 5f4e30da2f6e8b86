using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
    /// <summary>
    /// Sends purchases to the server and checks prices against what the player holds: soft and
    /// hard currency against the balances of the user model, anything else against the quantity of
    /// the cached inventory items carrying that tag. A price is keyed by currency; -1 marks a free
    /// entry, and the platform receipt is real money, paid through the store.
    /// </summary>
    public class PurchaseService : IPurchaseService
    {
        public const int FREE = -1;

        [Inject]
        public INetworkService networkService { get; set; }
        [Inject]
        public IUserModel userModel { get; set; }
        [Inject]
        public IInventoryService inventoryService { get; set; }
        [Inject]
        public IMessageService messageService { get; set; }
        [Inject]
        public ShowShopSignal showShopSignal { get; set; }

        public void RequestPurchase(PurchaseEntryData purchaseEntryData, PurchaseResponseHandler onPurchaseResponseHandler)
        {
            var requestVO = new PurchaseRequestVO(purchaseEntryData);
            requestVO.onSuccess = (responseVO) =>
            {
                onPurchaseResponseHandler?.Invoke(responseVO, true);
            };
            requestVO.onFailure = (responseVO) =>
            {
                string debugError = "return info: " + responseVO.return_info + " error: " + responseVO.error + " url: " + responseVO.method;
                Logger.Log("PurchaseService : purchase of " + purchaseEntryData.shopEntryId + " failed, " + debugError, GameLoggerLevel.PURCHASE);
                messageService.ShowError(debugError, true);
                onPurchaseResponseHandler?.Invoke(responseVO, false);
            };

            networkService.ExecuteRequest(requestVO);
        }

        public bool ValidatePayment(Dictionary<string, int> payment)
        {
            return payment == null || !payment.Any(IsShort);
        }

        public bool IsFree(Dictionary<string, int> payment)
        {
            return payment != null && payment.Count > 0 && payment.Values.All(value => value == FREE);
        }

        public bool IsRealCurrency(Dictionary<string, int> payment)
        {
            return payment != null && payment.Keys.Any(IsRealCurrency);
        }

        /// <summary>
        /// Names the first currency the player is short of, and for soft or hard currency offers
        /// to open the shop where it is sold.
        /// </summary>
        public void ShowInsufficientFundsMessage(Dictionary<string, int> price)
        {
            string currency = price == null ? null : price.Where(IsShort).Select(cost => cost.Key).FirstOrDefault();
            if (currency == null)
            {
                return;
            }

            string message = "NOT_ENOUGH_" + currency.ToUpperInvariant();
            if (currency == CurrencyType.CURRENCY_SOFT_ID)
            {
                messageService.ShowConfirmMessage(message, () => showShopSignal.Dispatch(ShopStartPosition.CURRENCY_SOFT), true);
            }
            else if (currency == CurrencyType.CURRENCY_HARD_ID)
            {
                messageService.ShowConfirmMessage(message, () => showShopSignal.Dispatch(ShopStartPosition.CURRENCY_HARD), true);
            }
            else
            {
                messageService.ShowConfirmMessage(message);
            }
        }

        public bool HasMultiplePrices(Dictionary<string, int> price)
        {
            return price != null && price.Count > 1;
        }

        /// <summary>
        /// One price for each currency of the given price.
        /// </summary>
        public List<Dictionary<string, int>> SplitPrices(Dictionary<string, int> price)
        {
            var prices = new List<Dictionary<string, int>>();
            if (price == null)
            {
                return prices;
            }

            foreach (var cost in price)
            {
                prices.Add(new Dictionary<string, int> { { cost.Key, cost.Value } });
            }

            return prices;
        }

        bool IsShort(KeyValuePair<string, int> cost)
        {
            return cost.Value > 0 && !IsRealCurrency(cost.Key) && GetBalance(cost.Key) < cost.Value;
        }

        static bool IsRealCurrency(string currency)
        {
            return currency == CurrencyType.platformReceipt.id;
        }

        long GetBalance(string currency)
        {
            if (currency == CurrencyType.CURRENCY_SOFT_ID)
            {
                return userModel.softBalance;
            }

            if (currency == CurrencyType.CURRENCY_HARD_ID)
            {
                return userModel.hardBalance;
            }

            return inventoryService.GetItemsByTagId(currency).Sum(item => item.quantity);
        }
    }
}
