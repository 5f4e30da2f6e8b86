using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// The server's reply to the match calls: the matches asked for or changed (the one changed
    /// last), and what the call did to the player's balance and inventory.
    /// </summary>
    public class MatchResponseVO : NetworkResponseVO
    {
        public const string INVALID_UPDATE_SEQUENCE = "invalid_update_sequence";

        public List<MatchVO> matches;
        public List<ItemVO> currency_balance;
        public List<ItemVO> inventory_items;
        public List<ItemVO> updated_inventory_items;
        public List<ItemVO> deleted_inventory_items;

        /// <summary>
        /// The update was refused because the client's update_sequence was stale; matches then
        /// holds the server's copy.
        /// </summary>
        public bool IsInvalidUpdateSequence()
        {
            return return_code == INVALID_UPDATE_SEQUENCE;
        }
    }
}
