/*
 * Holds the armor component's data: combat factor, charge count, recharge flag and damage modifier
 * settings. CreateComponentModel passes this object to a new ArmorComponentModel.
 */
namespace RalveZa
{
    public class ArmorComponentVO : ComponentVO
    {
        public float combat_factor;
        public int armor_charges;
        public bool has_recharge;
        public int damage_modifier;
        public bool modifier_per_armor_lost;

        public ArmorComponentVO()
        {
        }

        public override string ToString()
        {
            return "[" + id + " : " + type + " : " + combat_factor + " : " + armor_charges + " : " + has_recharge + " : " + value + "]";
        }

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new ArmorComponentModel(this);
        }
    }
}
