/*
 * Holds the data for the aura form of the damage modifier: a range list and a damage_modifier
 * value. CreateComponentModel wraps it in a DamageModifierAuraComponentModel, and the converter
 * creates it for DAMAGE_MODIFIER_AURA.
 */
namespace RalveZa
{
    public class DamageModifierAuraComponentVO : ComponentVO
    {
        public System.Collections.Generic.List<int> range;
        public int damage_modifier;

        public DamageModifierAuraComponentVO()
        {
        }

        public override string ToString()
        {
            return "[" + id + " : " + type;
        }

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new DamageModifierAuraComponentModel(this);
        }
    }
}
