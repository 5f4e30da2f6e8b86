using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// Gives its unit the unit types that targeting and trait rules look up.
	/// </summary>
	public class UnitComponentModel : ComponentModel, IUnitTypeComponentModel
	{
		public UnitComponentModel(UnitComponentVO vo) : base(vo)
		{
			unitType = vo.unit_type != null ? new List<string>(vo.unit_type) : new List<string>();
		}

		public List<string> unitType { get; private set; }

		public override void AttachToUnit(UnitModel unit)
		{
			base.AttachToUnit(unit);
			unit.unitType = unitType;
		}
	}
}
