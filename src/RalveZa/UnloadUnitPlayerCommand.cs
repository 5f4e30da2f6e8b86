
/*
 * Carries an unload order. Init stores which unit to unload and where, and Execute hands this
 * command to the selected carrier's UnloadComponentModel, which produces the result.
 */
namespace RalveZa
{
	public class UnloadUnitPlayerCommand : BaseMoveOrActUnitPlayerCommand
	{
		public MatchModel match;

		public int unloadedUnitUid { get; private set; }
		public int unloadLocationUid { get; private set; }

		[Inject]
		public IAuraService auraService { get; set; }

		public UnloadUnitPlayerCommand Init(int unloaded, int location)
		{
			unloadedUnitUid = unloaded;
			unloadLocationUid = location;
			return this;
		}

		/// <summary>
		/// The match is stored on the command first, so the component can read it from there.
		/// </summary>
		public override IPlayerCommandResult Execute(MatchModel match)
		{
			this.match = match;

			UnitModel unit = unitModelFactory.GetModel(selectedUnitUid);
			UnloadComponentModel unloadComponentModel = unit.GetComponent<UnloadComponentModel>();

			return unloadComponentModel.Execute(match, this);
		}
	}
}
