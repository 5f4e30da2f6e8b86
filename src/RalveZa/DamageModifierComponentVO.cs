/*
 * Holds component data with a single damage_modifier. CreateComponentModel wraps it in a
 * DamageModifierComponentModel, and ToString prints the id, type, modifier and value.
 */
namespace RalveZa
{
    public class DamageModifierComponentVO : ComponentVO
    {
        public int damage_modifier;

        public DamageModifierComponentVO()
        {
        }

        public override string ToString()
        {
            return "[" + id + " : " + type + " : " + damage_modifier + " : " + value + "]";
        }

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new DamageModifierComponentModel(this);
        }
    }
}
