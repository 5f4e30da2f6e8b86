/*
 * Super power commands in two layers. The non-generic base holds the building uid and component id
 * set by InitSuperPower. The generic base's Execute builds the typed result, finds the building's
 * super power component by id, charges its cost to the current player and marks the id as used. It
 * then passes the result to the subclass's Execute overload.
 */
namespace RalveZa
{

	public abstract class BaseSuperPowerPlayerCommand : BasePlayerCommand
	{
		public int buildingUid { get; private set; }
		public string superPowerComponentId { get; private set; }

		protected BaseSuperPowerPlayerCommand()
		{
		}

		public BaseSuperPowerPlayerCommand InitSuperPower(int building, string superPowerComponent)
		{
			buildingUid = building;
			superPowerComponentId = superPowerComponent;
			return this;
		}
	}

	public abstract class BaseSuperPowerPlayerCommand<TResultType, TSuperPower> : BaseSuperPowerPlayerCommand where TResultType : BaseSuperPowerCommandResult, new() where TSuperPower : BaseSuperPowerComponentModel
	{
		[Inject]
		public IBuildingModelFactory buildingModelFactory { get; set; }

		protected BaseSuperPowerPlayerCommand()
		{
		}

		public override IPlayerCommandResult Execute(MatchModel match)
		{
			TResultType result = new TResultType();
			result.player = match.state.currentPlayerState;
			result.building = buildingModelFactory[buildingUid];
			result.baseSuperPowerComponent = (BaseSuperPowerComponentModel)result.building.associatedUnitBuilding.GetComponent<TSuperPower>(superPowerComponentId);
			ApplyCost(result);

			result.player.usedSuperPowers.Add(superPowerComponentId);

			return Execute(match, result);
		}

		/// <summary>
		/// Override to change how the cost is charged; by default the cost comes off funds, so
		/// funds 5 and costPoints 3 record initialPoints 5 and newPoints 2.
		/// </summary>
		protected virtual void ApplyCost(TResultType result)
		{
			result.initialPoints = result.player.funds;
			result.player.funds -= result.baseSuperPowerComponent.costPoints;
			result.newPoints = result.player.funds;
		}

		protected abstract TResultType Execute(MatchModel match, TResultType result);
	}
}
