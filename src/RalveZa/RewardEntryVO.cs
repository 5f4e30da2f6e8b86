/*
 * One reward entry id paired with an integer weight.
 */
namespace RalveZa {
    public class RewardEntryVO
    {
        public string reward_entry_id;
        public int weight;
    }
}
