using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Asks for the shop entries with the given ids, or carrying any of the given tags; with
    /// neither, every entry.
    /// </summary>
    public class GetProductEntryRequestVO : NetworkRequestVO<GetProductEntryResponseVO>
    {
        public List<string> product_entry_ids;
        public List<string> tag_ids;

        public GetProductEntryRequestVO(List<string> productEntryIds, List<string> tagIds)
            : base("product_entry/get")
        {
            product_entry_ids = productEntryIds;
            tag_ids = tagIds;
        }
    }
}
