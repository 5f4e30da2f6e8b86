/*
 * Laser super power data: a list of thresholds, each pairing a cost in points with a damage value,
 * a visual id and a name. The component wraps itself in a SuperPowerLaserComponentModel.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public class LaserDamageThresholdVO
	{
		public int cost_points;

		public int damage;

		public string visual_id;

		public string laser_name;
	}

    public class SuperPowerLaserComponentVO : SuperPowerComponentVO
    {
        public List<LaserDamageThresholdVO> damage_thresholds;

        public override ComponentModel CreateComponentModel(ComponentFactory componentFactory)
        {
            return new SuperPowerLaserComponentModel(this);
        }
    }
}
