using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// What a purchase did: the items it granted and changed, and the new balance.
    /// </summary>
    public class PurchaseResponseVO : NetworkResponseVO
    {
        public List<ItemVO> inventory_items;
        public List<ItemVO> updated_inventory_items;
        public List<ItemVO> currency_balance;
    }
}
