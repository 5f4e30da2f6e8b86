/*
 * Collects loot lying on a unit's tile into the owner's funds. The command hooks call
 * CollectLootFromLocationInternal for the attacker, the target or the unit itself once the action
 * is real. The static CollectLootFromLocation offers the same path, with a preview flag, to units
 * that carry this component. A collection adds the loot's funds plus lootBonus up to the owner's
 * cap, may heal the unit, removes the loot and reports the funds before and after.
 */
using System;
using System.Collections.Generic;

namespace RalveZa
{
	public class LootComponentResult : ComponentResult
	{
		public PlayerStateModel collectedByPlayer = null;
		public int initialFunds = 0;
		public int finalFunds = 0;
		
		public LootModel collectedLoot = null;
		
		/// <summary>
		/// Set only when the collected loot carries a nonzero heal value.
		/// </summary>
		public MedicEffect medicEffect = null;
		
		public LootComponentResult() 
		{
		}
		
		override public ComponentType componentType { get { return ComponentType.LOOT; } }
	}
	
	public class LootComponentModel : ComponentModel, ICommandComponentModel, IPerAttackComponentModel 
	{
		public int lootBonus;
		
		public LootComponentModel(LootComponentVO vo) 
			: base(vo) 
		{
			this.lootBonus = vo.loot_bonus;
			if (String.IsNullOrEmpty(this.visualId)) this.visualId = "default_loot_component";
		}
		
		public ComponentResult OnPostAttackPerTarget (UnitModel attackingUnit, UnitModel targetUnit, bool isCounterAttack, bool isPreview) 
		{
			// The attacker collects loot on its own tile only if it survived and the attack is not
			// a preview.
			if (!attackingUnit.isAlive) return null;
			if (isPreview) return null;
			
			MatchModel match = BattleCoreInjections.singletons.match;
			return CollectLootFromLocationInternal(attackingUnit, attackingUnit.currentTile, match, false);
		}
		
		public ComponentResult OnPostAttackOnTarget (UnitModel attackingUnit, UnitModel targetUnit, bool isCounterAttack, bool isPreview)
		{
			// Here the target collects loot on its own tile, again only if it survived and outside
			// preview.
			if (!targetUnit.isAlive) return null;
			if (isPreview) return null;
			
			MatchModel match = BattleCoreInjections.singletons.match;
			return CollectLootFromLocationInternal(targetUnit, targetUnit.currentTile, match, false);
		}	
		
		public ComponentResult OnPostAttack (AttackUnitPlayerCommand command, AttackUnitCommandResult result)
		{
			if (!associatedUnit.isAlive) return null;
			if (command.isPreview) return null;
			
			return CollectLootFromLocationInternal(associatedUnit, associatedUnit.currentTile, command.match, false);
		}
		
		public ComponentResult OnPostMovePreAttack (AttackUnitPlayerCommand command)
		{
			if (command.isPreview) return null;
			
			return CollectLootFromLocationInternal(associatedUnit, associatedUnit.currentTile, command.match, false);
		}
		
		public ComponentResult OnPostMove (WaitUnitPlayerCommand command)
		{
			// Wait moves collect without further checks; the helper returns null when the tile has
			// no loot.
			return CollectLootFromLocationInternal(associatedUnit, associatedUnit.currentTile, command.match, false);
		}
					
		public ComponentResult OnPreEndTurn (EndTurnPlayerCommand command)
		{
			return null;
		}
		
		public ComponentResult OnPostNewTurn (StartNewTurnPlayerCommand command)
		{
			return null;
		}
		
		public ComponentResult OnPostCreate (CreateUnitPlayerCommand command)
		{
			return null;
		}
		
		public ComponentResult OnPostLoad (LoadUnitPlayerCommand command)
		{
			return null;
		}
		
		public ComponentResult OnPostUnloadTarget (UnloadUnitPlayerCommand command)
		{
			return CollectLootFromLocationInternal(associatedUnit, associatedUnit.currentTile, command.match, false);
		}

		public ComponentResult OnPostUnloadSource (UnloadUnitPlayerCommand command)
		{
			return CollectLootFromLocationInternal(associatedUnit, associatedUnit.currentTile, command.match, false);
		}
		
		public ComponentResult OnDeath ()
		{
			return null;
		}

		private LootComponentResult CollectLootFromLocationInternal(UnitModel unit, TileModel location, MatchModel match, bool isPreView) 
		{
			// The loot is read from the given location, but removal clears the loot's own current
			// tile.
			LootModel loot = location.loot;
			if (loot == null) return null;
			
			// Example: funds 900, cap 1000, loot 150 plus bonus 20 give 1070, which is capped to
			// 1000, so 100 is collected.
			int lootFunds = loot.vo.funds + lootBonus;
			
			int initialFunds = unit.owner.funds;
			int newFunds = unit.owner.funds + lootFunds;
			int finalFunds = newFunds > unit.owner.fundsMax ? unit.owner.fundsMax : newFunds;
			// collectedLootValue is the amount actually added after the cap, not the loot's face
			// value.
			int collectedLootValue = finalFunds - initialFunds;
			
			if (!isPreView) {
				unit.owner.funds = finalFunds;
				unit.owner.stats.Looted(collectedLootValue);
			}
			
			BattleCoreLogger.Log("Picking up loot: " + loot.vo.funds + "+" + lootBonus + "(" + collectedLootValue + ") pre: " + initialFunds + " have: " + finalFunds + " , x = " + location.position.x + ", y = " + location.position.y + "(uid = " + location.uid + ")");
			
			LootComponentResult lootResult = new LootComponentResult() 
				{ 
					collectedByPlayer = unit.owner, 
					initialFunds = initialFunds, 
					finalFunds = finalFunds,
					collectedLoot = loot
				};
			
			int healValue = loot.vo.heal;
			if (healValue != 0)
			{
				// The heal goes through MedicEffect with the same preview flag as the collection.
				lootResult.medicEffect = MedicEffect.HealUnit(unit, healValue, isPreView);
			}

			// The loot is removed from the match and its tile only outside preview, as the owner's
			// funds and stats are changed above.
			if (!isPreView) {
				if (match != null) match.state.loot.Remove(loot);
				loot.currentTile.loot = null;
			}
			
			// The tracking call runs in preview too, with a flag that tells whether a bonus
			// applied.
			BattleCoreInjections.singletons.matchTrackEventService.HandlePickupLoot(unit, loot, lootBonus != 0, isPreView);
			
			return lootResult;
		}
		
		public static LootComponentResult CollectLootFromLocation(UnitModel unit, TileModel location, MatchModel match, bool isPreView) 
		{
			LootComponentModel lootComponent = unit.GetComponent<LootComponentModel>();

			// Units without a loot component collect nothing and get null.
			if (lootComponent == null) return null;
			
			return lootComponent.CollectLootFromLocationInternal(unit, location, match, isPreView);
		}
	}
}
