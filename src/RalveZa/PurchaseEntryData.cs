using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// A purchase on its way: the shop entry bought, what it grants and costs, what is paid, and
    /// for store purchases the store's receipt and transaction. The handlers are told of the
    /// rewards and when the purchase view may be used again. What is paid starts empty: the
    /// purchase fills it in.
    /// </summary>
    public class PurchaseEntryData
    {
        public string shopEntryId;
        public List<ProductRecordVO> productRecords;
        public Dictionary<string, int> price;
        public Dictionary<string, int> payment = new Dictionary<string, int>();
        public int quantity;
        public string receipt;
        public string transactionId;
        public IRewardsHandler rewardsHandler;
        public IPurchasableHandler purchasableHandler;

        public PurchaseEntryData()
        {
        }

        public PurchaseEntryData(string shopEntryId, List<ProductRecordVO> productRecords, Dictionary<string, int> price, int quantity)
        {
            this.shopEntryId = shopEntryId;
            this.productRecords = productRecords;
            this.price = price;
            this.quantity = quantity;
        }
    }
}
