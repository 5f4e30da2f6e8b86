using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// Teleport super power: the distances a unit may be moved, and the damage modifier it gains.
	/// </summary>
	public class SuperPowerTeleportComponentModel : BaseSuperPowerComponentModel
	{
		public SuperPowerTeleportComponentModel(SuperPowerTeleportComponentVO vo) : base(vo)
		{
			teleportRange = vo.teleport_range != null ? new List<int>(vo.teleport_range) : new List<int>();
			damageModifier = vo.damage_modifier;
		}

		public List<int> teleportRange { get; private set; }
		public int damageModifier { get; private set; }
	}
}
