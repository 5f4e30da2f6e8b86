using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// The orders the collection and the shop show things in. The data file holds one entry per
    /// order, each setting one field: units by class, skins, the sort filters, the shop entries,
    /// and the shop's headers, each a tag id with the tag ids of its entries in order.
    /// </summary>
    public class UnitSortingVO
    {
        public List<string> unit_class;
        public List<string> unit_skin;
        public List<string> sort_filter;
        public List<string> store_shop_entry_ids;
        public List<Dictionary<string, List<string>>> store_tag_id_groups;
    }
}
