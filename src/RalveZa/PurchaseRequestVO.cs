using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Buys quantity of the shop entry shop_entry_id, paying payment; a store purchase sends the
    /// store's receipt and transaction for the server to verify.
    /// </summary>
    public class PurchaseRequestVO : NetworkRequestVO<PurchaseResponseVO>
    {
        public string shop_entry_id;
        public int quantity;
        public Dictionary<string, int> payment;
        public string receipt;
        public string transaction_id;

        public PurchaseRequestVO(PurchaseEntryData purchaseEntryData)
            : base("purchase")
        {
            shop_entry_id = purchaseEntryData.shopEntryId;
            quantity = purchaseEntryData.quantity;
            payment = purchaseEntryData.payment;
            receipt = purchaseEntryData.receipt;
            transaction_id = purchaseEntryData.transactionId;
        }
    }
}
