
/*
 * Moves a unit, chosen by uid, onto a tile chosen by uid as the teleport super power. It records
 * the move, may apply the component's damage modifier, and collects loot at the destination.
 */
namespace RalveZa
{
	public class SuperPowerTeleportPlayerCommand : BaseSuperPowerPlayerCommand<SuperPowerTeleportCommandResult, SuperPowerTeleportComponentModel>
	{
		[Inject]
		public IUnitModelFactory unitModelFactor {get;set;}

		public int unitUid;
		public int targetTileUid;

		public SuperPowerTeleportPlayerCommand Init(int unit, int targetTile)
		{		
			unitUid = unit;
			targetTileUid = targetTile;

			return this;
		}

		protected override SuperPowerTeleportCommandResult Execute(MatchModel match, SuperPowerTeleportCommandResult result)
		{
			UnitModel unitModel = unitModelFactor.GetModel(unitUid);
			TileModel targetTileModel = match.map.grid.GetTileByUid(targetTileUid);

			result.displacementResult.srcTileUid = unitModel.currentTile.uid;
			result.displacementResult.targetUnit = unitModel;
			result.displacementResult.dstTileUid = targetTileModel.uid;

			// The old tile is cleared before currentTile is reassigned, because afterwards the old
			// tile can no longer be reached through the unit.
			unitModel.currentTile.unit = null;
			unitModel.currentTile = targetTileModel;
			targetTileModel.unit = unitModel;

			int damageModifier = (result.baseSuperPowerComponent as SuperPowerTeleportComponentModel).damageModifier;

			if (damageModifier != 0)
			{
				// The modifier is added only when the unit has no dynamic components at all; the
				// loop only tests for a first element.
				bool noDynamicComponents = true;
				foreach (ComponentModel dynamicComponent in unitModel.GetDynamicComponents())
				{
					noDynamicComponents = false;
					break;
				}

				if (noDynamicComponents)
				{
					unitModel.AddDynamicComponent(new DamageModifierComponentModel(damageModifier));
				}

				// Assumes the unit has a DamageModifierHandlerComponentModel. Its effect result is
				// recorded whether or not a modifier was just added.
				DamageModifierHandlerComponentModel damageModifierHandler = unitModel.GetComponent<DamageModifierHandlerComponentModel>();
				result.damageModifierHandlerResult = new ComponentResultForUnit(unitModel, damageModifierHandler.GetDamageModifierEffectResult()) ;
			}

			result.lootComponentResult = LootComponentModel.CollectLootFromLocation(unitModel, targetTileModel, match, false);

			BattleCoreInjections.singletons.matchTrackEventService.HandleDisplaceUnit(result.building.associatedUnitBuilding, 0, 0, false);

			return result;
		}
	}
}
