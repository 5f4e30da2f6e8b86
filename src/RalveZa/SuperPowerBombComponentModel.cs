using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// Bomb super power: damage to units and to buildings within the area around the target tile,
	/// once per salvo.
	/// </summary>
	public class SuperPowerBombComponentModel : BaseSuperPowerComponentModel
	{
		public SuperPowerBombComponentModel(SuperPowerBombComponentVO vo) : base(vo)
		{
			damage = vo.damage;
			damageBuilding = vo.damage_building;
			aoe = vo.aoe.ConvertAll(p2vo => p2vo.ToPoint2());
			nrOfSalvos = vo.nr_of_salvos;
		}

		public int damage { get; private set; }
		public int damageBuilding { get; private set; }
		public List<Point2> aoe { get; private set; }
		public int nrOfSalvos { get; private set; }
	}
}
