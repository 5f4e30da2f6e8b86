using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// A news or inbox message, kept as JSON in an inventory item's data; item_id and
    /// date_created are the item's. Its texts are localization keys. A message holds a product
    /// when its metadata names a "product_entry_id", and that product is collected once its
    /// metadata holds "collected".
    /// </summary>
    public class NewsItemVO
    {
        public string item_id;
        /// <summary>
        /// "default", "inbox" or another type, which shows with high priority.
        /// </summary>
        public string type;
        public int priority;
        public long date_created;
        public long start_date;
        public long expiration_date;
        public int view_counter_current;
        public string content_title_id;
        public List<string> content_body_ids;
        public string content_image_url_id;
        /// <summary>
        /// What the message's button does, such as "buynow".
        /// </summary>
        public string action;
        public Dictionary<string, string> metadata;

        public bool ContainsProduct()
        {
            return metadata != null && metadata.ContainsKey("product_entry_id");
        }

        /// <summary>
        /// Each showing of the message counts a view (see IMessagePortalService.SetAsViewed).
        /// </summary>
        public bool IsViewed()
        {
            return view_counter_current > 0;
        }

        public bool IsCollected()
        {
            return metadata != null && metadata.ContainsKey("collected");
        }
    }
}
