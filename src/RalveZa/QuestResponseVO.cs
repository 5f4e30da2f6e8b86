using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// What redeeming or acting on a quest did: the items granted and changed and the new balance.
    /// </summary>
    public class QuestResponseVO : NetworkResponseVO
    {
        public List<ItemVO> inventory_items;
        public List<ItemVO> updated_inventory_items;
        public List<ItemVO> currency_balance;
    }
}
