/*
 * Records one real-money store purchase for analytics under the name "revenue", which it hands to
 * the base.
 */
namespace RalveZa
{
    /// <summary>
    /// Real money spent in the store, with the store's proof of the purchase.
    /// </summary>
    public class RevenueAnalyticsRecord : AnalyticsRecord
    {
        public string product_id;
        public string currency_code;
        public float price;
        public string transaction_id;
        public string receipt;
        public string signature;

        /// <summary>
        /// Each argument is copied to its field unchecked, so null or empty values pass through as
        /// given.
        /// </summary>
        public RevenueAnalyticsRecord(string productId, string currencyCode, float price, string transactionId, string receipt, string signature)
            : base("revenue")
        {
            product_id = productId;
            currency_code = currencyCode;
            this.price = price;
            transaction_id = transactionId;
            this.receipt = receipt;
            this.signature = signature;
        }
    }
}
