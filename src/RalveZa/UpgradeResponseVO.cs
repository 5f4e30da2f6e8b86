using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// What an upgrade did: the items it granted, changed and used up, and the new balance.
    /// </summary>
    public class UpgradeResponseVO : NetworkResponseVO
    {
        public List<ItemVO> items;
        public List<ItemVO> updated_inventory_items;
        public List<ItemVO> deleted_inventory_items;
        public List<ItemVO> currency_balance;
    }
}
