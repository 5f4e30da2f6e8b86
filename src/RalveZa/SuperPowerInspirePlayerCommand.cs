
/*
 * Applies the inspire super power to one unit chosen by uid. Execute hands the unit to the
 * component's Inspire and returns that result in place of the prepared result object.
 */
namespace RalveZa
{
	public class SuperPowerInspirePlayerCommand : BaseSuperPowerPlayerCommand<SuperPowerInspireCommandResult, SuperPowerInspireComponentModel>
	{		
		[Inject]
		public IUnitModelFactory unitModelFactory {get;set;}

		public int selectedUnitUid;

		public SuperPowerInspirePlayerCommand Init(int unitUid)
		{		
			selectedUnitUid = unitUid;
			return this;
		}

		protected override SuperPowerInspireCommandResult Execute(MatchModel match, SuperPowerInspireCommandResult result)
		{
			SuperPowerInspireComponentModel inspireComponent = (SuperPowerInspireComponentModel)result.baseSuperPowerComponent;
			UnitModel unit = unitModelFactory.GetModel(selectedUnitUid);

			return inspireComponent.Inspire(unit);
		}
	}
}
