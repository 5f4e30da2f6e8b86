using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// An entry of the shop or of a reward: the products it grants and its price by currency.
    /// localizedPrice and isInAppPurchase are set on the client for entries sold through the
    /// store.
    /// </summary>
    public class ProductEntryVO
    {
        public string id;
        public string name;
        public string description;
        public string image_url;
        public List<string> tag_ids;
        public List<ProductRecordVO> product_records;
        public Dictionary<string, int> price;
        public Dictionary<string, string> metadata;

        /// <summary>
        /// The product the entry sells: that of its first record, or null when it has none.
        /// </summary>
        public string productId
        {
            get { return product_records != null && product_records.Count > 0 ? product_records[0].id : null; }
        }

        public string localizedPrice;
        public bool isInAppPurchase;
    }
}
