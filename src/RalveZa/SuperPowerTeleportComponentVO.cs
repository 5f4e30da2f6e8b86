/*
 * Teleport super power data: a limit, an int array of range values and a damage modifier. It is
 * wrapped in a SuperPowerTeleportComponentModel.
 */
namespace RalveZa
{
    public class SuperPowerTeleportComponentVO : SuperPowerComponentVO
    {
        public int teleport_limit;

        public int[] teleport_range;

        public int damage_modifier;

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new SuperPowerTeleportComponentModel(this);
        }
    }
}
