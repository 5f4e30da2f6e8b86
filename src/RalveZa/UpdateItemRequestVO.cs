using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Changes an inventory item: its data when data is not null, and the tags it carries.
    /// </summary>
    public class UpdateItemRequestVO : NetworkRequestVO<ItemResponseVO>
    {
        public string item_id;
        public string data;
        public List<string> remove_tag_ids;
        public List<string> add_tag_ids;

        public UpdateItemRequestVO(string itemId, string data = null, List<string> removeTagIds = null, List<string> addTagIds = null)
            : base("item/update")
        {
            item_id = itemId;
            this.data = data;
            remove_tag_ids = removeTagIds;
            add_tag_ids = addTagIds;
        }
    }
}
