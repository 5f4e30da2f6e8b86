/*
 * Holds loot action data with a loot bonus. CreateComponentModel builds a LootComponentModel, and
 * ToString prints the id, type, labelled loot bonus and value.
 */
namespace RalveZa
{
    public class LootComponentVO : ActionComponentVO
    {
        public int loot_bonus;

        public LootComponentVO()
        {
        }

        public override string ToString()
        {
            return "[" + id + " : " + type + " : loot_bonus " + loot_bonus + " : " + value + "]";
        }

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new LootComponentModel(this);
        }
    }
}
