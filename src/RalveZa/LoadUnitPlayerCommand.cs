
/*
 * Loads one unit into another by looking up the loader unit and delegating to its load component.
 * The one-argument Init sets only the loader and leaves loadedUnitUid unchanged.
 */
namespace RalveZa
{
	public class LoadUnitPlayerCommand : BaseMoveOrActUnitPlayerCommand
	{
		public int loaderUnitUid { get; private set; }
		public int loadedUnitUid { get; private set; }

		[Inject]
		public IAuraService auraService { get; set; }

		public LoadUnitPlayerCommand()
		{
		}

		public LoadUnitPlayerCommand Init(int loaderUnit)
		{
			loaderUnitUid = loaderUnit;

			return this;
		}

		public LoadUnitPlayerCommand Init(int loaderUnit, int loadedUnit)
		{
			loaderUnitUid = loaderUnit;
			loadedUnitUid = loadedUnit;

			return this;
		}

		public override IPlayerCommandResult Execute(MatchModel match)
		{
			UnitModel loaderUnit = unitModelFactory.GetModel(loaderUnitUid);

			LoadComponentModel loadComponent = loaderUnit.GetComponent<LoadComponentModel>();

			return loadComponent.Execute(match, this);
		}
	}
}
