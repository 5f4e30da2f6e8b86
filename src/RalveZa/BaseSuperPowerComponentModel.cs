/*
 * Holds the cost points, upgrade level and rarity id read from its VO at construction; the private
 * setters keep them fixed afterwards.
 */
using UnityEngine;

namespace RalveZa
{
	public class BaseSuperPowerComponentModel : ActionComponentModel
	{
		public BaseSuperPowerComponentModel(SuperPowerComponentVO vo)
			: base(vo)
		{
			this.costPoints = vo.cost_points;
			this.upgradeLevel = vo.upgrade_level;
			this.rarityId = vo.rarity_id;
		}
		
		public int costPoints { get; private set; }
		public int upgradeLevel { get; private set; }
		public string rarityId { get; private set; }
	}
}
