using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Polls the inventory items carrying the given tags, such as the player's notifications.
    /// </summary>
    public class GetNotificationItemRequestVO : NetworkRequestVO<ItemResponseVO>
    {
        public List<string> tag_ids;

        public GetNotificationItemRequestVO(List<string> tagIds)
            : base("notification/get")
        {
            tag_ids = tagIds;
            priority = NetworkRequestPriority.NOTIFICATION;
        }
    }
}
