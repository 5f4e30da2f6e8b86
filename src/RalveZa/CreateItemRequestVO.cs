using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Makes quantity new inventory items carrying the given tags and holding data, from the
    /// catalog template template_id when one is given.
    /// </summary>
    public class CreateItemRequestVO : NetworkRequestVO<ItemResponseVO>
    {
        public List<string> tag_ids;
        public int quantity;
        public string data;
        public string template_id;

        public CreateItemRequestVO(List<string> tagIds, int quantity, string data = null, string templateId = null)
            : base("item/create")
        {
            tag_ids = tagIds;
            this.quantity = quantity;
            this.data = data;
            template_id = templateId;
        }
    }
}
