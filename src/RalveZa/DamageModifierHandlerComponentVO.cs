/*
 * Damage modifier handler component with no fields of its own; all its data comes from
 * ComponentVO. CreateComponentModel builds a DamageModifierHandlerComponentModel from it.
 */
namespace RalveZa
{
    public class DamageModifierHandlerComponentVO : ComponentVO
    {
        public DamageModifierHandlerComponentVO()
        {
        }

        public override string ToString()
        {
            return "[" + id + " : " + type + value + "]";
        }

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new DamageModifierHandlerComponentModel(this);
        }
    }
}
