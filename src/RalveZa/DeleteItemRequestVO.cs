using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Deletes one inventory item, or every item carrying the given tags.
    /// </summary>
    public class DeleteItemRequestVO : NetworkRequestVO<ItemResponseVO>
    {
        public List<string> item_ids;
        public List<string> tag_ids;

        public DeleteItemRequestVO(string itemId)
            : base("item/delete")
        {
            item_ids = new List<string> { itemId };
        }

        public DeleteItemRequestVO(List<string> tagIds)
            : base("item/delete")
        {
            tag_ids = tagIds;
        }
    }
}
