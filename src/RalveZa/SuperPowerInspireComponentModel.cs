namespace RalveZa
{
	/// <summary>
	/// Inspire super power: heals a unit and, when the data names one, gives it an armor component.
	/// </summary>
	public class SuperPowerInspireComponentModel : BaseSuperPowerComponentModel
	{
		public SuperPowerInspireComponentModel(SuperPowerInspireComponentVO vo) : base(vo)
		{
			healAmount = vo.heal_amount;
			armorId = vo.armor_id;
		}

		public int healAmount { get; private set; }
		public string armorId { get; private set; }

		public SuperPowerInspireCommandResult Inspire(UnitModel unit)
		{
			SuperPowerInspireCommandResult result = new SuperPowerInspireCommandResult();
			result.inspiredUnit = unit;
			result.initialUnitHp = unit.hp;

			unit.ApplyHeal(healAmount);

			if (!string.IsNullOrEmpty(armorId))
			{
				ComponentModel armor = ComponentFactory.instance.CreateComponent(armorId);
				if (armor != null)
				{
					unit.AddDynamicComponent(armor);
				}
			}

			result.finalUnitHp = unit.hp;
			return result;
		}
	}
}
