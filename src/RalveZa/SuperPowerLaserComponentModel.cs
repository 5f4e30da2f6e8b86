using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
	/// <summary>
	/// HQ laser super power: its damage tiers, cheapest first.
	/// </summary>
	public class SuperPowerLaserComponentModel : BaseSuperPowerComponentModel
	{
		public SuperPowerLaserComponentModel(SuperPowerLaserComponentVO vo) : base(vo)
		{
			damageThresholds = vo.damage_thresholds
				.Select(thresholdVO => new LaserDamageThreshold(thresholdVO))
				.OrderBy(threshold => threshold.costPoints)
				.ToList();
		}

		public List<LaserDamageThreshold> damageThresholds { get; private set; }

		/// <summary>
		/// The dearest tier the points pay for. With too few points for any tier this is the
		/// cheapest one, so callers compare its cost with the points; null when there are no tiers.
		/// </summary>
		public LaserDamageThreshold GetThresholdByObjectivePoints(int points)
		{
			LaserDamageThreshold threshold = damageThresholds.FirstOrDefault();
			foreach (LaserDamageThreshold candidate in damageThresholds)
			{
				if (candidate.costPoints <= points)
				{
					threshold = candidate;
				}
			}
			return threshold;
		}
	}
}
