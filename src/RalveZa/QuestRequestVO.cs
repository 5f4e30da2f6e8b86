using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Redeems the quest held as the inventory item item_id, or does the given actions on it (such
    /// as "activate"), paying payment.
    /// </summary>
    public class QuestRequestVO : NetworkRequestVO<QuestResponseVO>
    {
        public string item_id;
        public Dictionary<string, string> actions;
        public Dictionary<string, int> payment;

        public QuestRequestVO(string itemId, Dictionary<string, string> actions = null, Dictionary<string, int> payment = null)
            : base("quest")
        {
            item_id = itemId;
            this.actions = actions;
            this.payment = payment;
        }
    }
}
