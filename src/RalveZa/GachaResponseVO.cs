using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// What a gacha crate held: the items granted (an item with no item_id was a duplicate paid
    /// out as currency), the items changed and the new balance.
    /// </summary>
    public class GachaResponseVO : NetworkResponseVO
    {
        public List<ItemVO> inventory_items;
        public List<ItemVO> updated_inventory_items;
        public List<ItemVO> currency_balance;
    }
}
