/*
 * Resolves a unit's destruction in a match: it removes the unit and anything it carries, turns a
 * destroyed building's tile into new terrain, spreads a death blast to neighboring allied units,
 * awards objective points and creates dropped loot. Init must run first, because Execute reads the
 * stored match and adds to the list Init creates. Execute calls DestroyBuilding for buildings and
 * GetLootModel for every unit, then hands the kill to the extension point and the tracking
 * service. Chained deaths call Execute recursively and all add to neuromancerDeathResults, which
 * Init replaces with a new list.
 */
using System.Linq;
using System.Collections.Generic;

namespace RalveZa
{
    public class DestroyUnitHelperService : IDestroyUnitHelperService
    {
        /// <summary>
        /// Results are added only after each recursive call returns, so deeper deaths come first:
        /// if A's blast kills B and B's kills C, C's result is added before B's. The returned
        /// result covers only the unit passed in.
        /// </summary>
        public List<DestroyUnitPlayerHelperCommandResult> neuromancerDeathResults;

        MatchModel currentMatch;

		[Inject]
		public ITerrainModelFactory terrainModelFactory { get; set; }

        [Inject]
        public ILootModelFactory lootModelFactory { get; set; }

        [Inject]
        public OnUnitKilledModelExtensionPoint onUnitKilledModelExtensionPoint { get; set; }

		[Inject]
		public IMovementCostDataProvider movementCostData { get; set; }

        public void Init(MatchModel match)
        {
            currentMatch = match;
            // Calling Init again drops any chain results gathered before.
            neuromancerDeathResults = new List<DestroyUnitPlayerHelperCommandResult>();
        }

		/// <summary>
		/// In preview mode no units are removed and no terrain is changed, but points still accrue
		/// whenever they are applied. Neuromancer chain deaths recurse non-preview and collect in
		/// neuromancerDeathResults.
		/// </summary>
		public DestroyUnitPlayerHelperCommandResult Execute(PlayerStateModel awardedPlayer, UnitModel destroyedUnit, IPlayerCommandResult cmdResult, bool isPreview)
        {
			TerrainModel  targetNewTerrainAfterUnitDie = null;
            // Holds the building's value or the summed cargo values, and is applied once, near the
            // end.
            int pointsAdjustement = 0;

            // A non-building with no owner is neither removed nor scored, but it still reaches the
            // chain blast and loot steps below.
            if (destroyedUnit.isBuilding)
            {
                // Buildings score with no owner check, so the awarded player's own buildings count
                // too.
                pointsAdjustement += destroyedUnit.pointValue;
                if (!isPreview)
                    targetNewTerrainAfterUnitDie = DestroyBuilding(destroyedUnit, currentMatch);
            }
            else if ( destroyedUnit.owner != null )
            {
                // Breadth-first walk over units carried inside other units, so cargo at any depth
                // is destroyed too.
                Queue<UnitModel> queue = new Queue<UnitModel>();
                queue.Enqueue(destroyedUnit);

                while (queue.Count != 0)
                {
                    UnitModel unit = queue.Dequeue();

                    foreach (UnitModel loadedUnit in unit.loadedUnits)
                    {
                        queue.Enqueue(loadedUnit);
                    }

                    // The check uses the root unit's owner for every carried unit, so no points
                    // are given for the player's own units.
                    if (destroyedUnit.owner != awardedPlayer)
                    {
                        pointsAdjustement += unit.pointValue;
                    }

					if (!isPreview)
					{
						// The children are already queued at this point, so clearing the list does
						// not skip them.
						unit.loadedUnits.Clear();
						// Every carried unit is removed through the root unit's owner, whatever
						// its own owner field holds.
						destroyedUnit.owner.DestroyUnit(unit);
						// OnDeath fires on each visited unit's own components.
						unit.GetComponents().OfType<ICommandComponentModel>().ToList().ForEach(c => c.OnDeath());
					}
                }
            }

            // Only positive values trigger the chain.
            if (!isPreview && destroyedUnit.neuromancerDeathDamage > 0)
            {
                TileModelCollection adjacentTiles = BattleCoreInjections.singletons.match.map.grid.GetAdjacentTiles(destroyedUnit.currentTile.position);

                foreach (TileModel tile in adjacentTiles)
                {
                    UnitModel unit = tile.unit;
                    if (unit != null && !unit.isBuilding && unit.owner == destroyedUnit.owner)
                    {
                        // The neighbor takes the same blast value, so if it dies it blasts its own
                        // neighbors undiminished: a blast of 3 passes on 3. This overwrites the
                        // neighbor's own value even if it survives.
                        unit.neuromancerDeathDamage = destroyedUnit.neuromancerDeathDamage;
                        unit.stunnedTurnsLeft = 1;
                        // The stun is tracked under the opponent of the stunned unit's owner.
                        string                  stunnedUnitOwnerId  = BattleCoreInjections.singletons.match.state.playerStates.GetOpponent(unit.owner).id;
                        BattleCoreInjections.singletons.matchTrackEventService.HandleUnitNeuroexplosionStun(stunnedUnitOwnerId);

                        ArmorComponentModel armor = unit.GetComponent<ArmorComponentModel>();
                        // A remaining armor charge absorbs the whole blast, and the stun still
                        // applies.
                        if (armor != null && armor.armorCharges > 0)
                        {
                            --armor.armorCharges;
                        }
                        else
                        {
                            unit.ApplyDamage(destroyedUnit.neuromancerDeathDamage);

                            BattleCoreInjections.singletons.matchTrackEventService.HandleDamageToUnit(destroyedUnit.owner, unit, destroyedUnit.neuromancerDeathDamage);

                            if (!unit.isAlive)
                            {
                                // The recursion is always non-preview and keeps the same awarded
                                // player, so it runs that unit's removal, points, loot and
                                // tracking steps as a full kill.
                                DestroyUnitPlayerHelperCommandResult destroyUnitPlayerHelperCommandResult = Execute(awardedPlayer, unit, cmdResult, false);
                                // This result is added after any deeper chain results that the
                                // recursive call already added.
                                neuromancerDeathResults.Add(destroyUnitPlayerHelperCommandResult);
                            }
                        }
                    }
                }
            }

			DestroyUnitPlayerHelperCommandResult result;
            // When the setting is off, points apply on any turn.
            bool shouldApplyPoints = currentMatch.settings.objectPointsOnlyOnYourTurn ? currentMatch.state.currentPlayerState == awardedPlayer : true;
			if (currentMatch.settings.pointsScoring && awardedPlayer != null && shouldApplyPoints)
			{
				int initialPoints = awardedPlayer.objectivesBonusPoints;
				// Recursive calls have already added their own points by now, so initialPoints
				// includes points from chained kills.
				awardedPlayer.objectivesBonusPoints += pointsAdjustement;
				int newPoints = awardedPlayer.objectivesBonusPoints;
				
				result = new DestroyUnitPlayerHelperCommandResult(targetNewTerrainAfterUnitDie, destroyedUnit, awardedPlayer, initialPoints, newPoints);
			}
			else
			{
				result = new DestroyUnitPlayerHelperCommandResult(targetNewTerrainAfterUnitDie, destroyedUnit);
			}

            // This runs after removal, because GetLootModel needs the tile to have no unit.
            result.loot = GetLootModel(destroyedUnit, isPreview);
            // Extension handlers write into result.extensionData, which travels with the returned
            // result.
            onUnitKilledModelExtensionPoint.Dispatch(destroyedUnit, cmdResult, result.extensionData);

			// This is reported in preview mode too, and with a null awardedPlayer.
			BattleCoreInjections.singletons.matchTrackEventService.HandleUnitDestroyed(awardedPlayer, destroyedUnit);

            return result;
        }

        TerrainModel DestroyBuilding(UnitModel associatedBuildingUnit, MatchModel currentMatch)
        {
            MatchStateModel matchState = currentMatch.state;
            TileModel tile = associatedBuildingUnit.currentTile;
			// This is read before the terrain is replaced, and it is null if the old terrain is
			// not a BuildingModel.
			BuildingModel lastTileBuilding = tile.terrain as BuildingModel;
			
			if (associatedBuildingUnit.owner == null)
            {
                currentMatch.state.neutralBuildings.Remove(lastTileBuilding);
                associatedBuildingUnit.currentTile.unit = null;

            }
            else
            {
                associatedBuildingUnit.owner.DestroyUnit(associatedBuildingUnit);
            }

            // The replacement terrain comes from the old terrain's destroyedTileId. It is recorded
            // in tileOverrides, and the movement lookup is refreshed.
            tile.terrain = terrainModelFactory.CreateTerrainModel(tile.terrain.destroyedTileId, tile.position.x, tile.position.y);
            // OnDeath runs after the tile already holds the new terrain.
            associatedBuildingUnit.GetComponents().OfType<ICommandComponentModel>().ToList().ForEach(c => c.OnDeath());


            // Each destroyed building adds one entry here.
            matchState.tileOverrides.Add(tile.terrain);
			movementCostData.UpdateFastLookUpForTile(tile);

			return tile.terrain;
        }

        LootModel GetLootModel(UnitModel destroyedUnit, bool isPreview)
        {
            if (isPreview) { return null; }

            // Loot drops only on a tile that is empty of units and loot, so a surviving occupant
            // or existing loot blocks the drop.
            if (!string.IsNullOrEmpty(destroyedUnit.droppedLootId) &&
                destroyedUnit.currentTile.unit == null &&
                destroyedUnit.currentTile.loot == null)
            {
                // The setting is checked only after the tile conditions pass, and either way the
                // result is null.
                if (!currentMatch.settings.unitLootDrop)
                {
                    return null;
                }

                TileModel tile = destroyedUnit.currentTile;
                LootStateVO vo = new LootStateVO()
                {
                    id = destroyedUnit.droppedLootId,
                    x = tile.position.x,
                    y = tile.position.y
                };

                LootModel loot = lootModelFactory.CreateLootModel(vo);

                // The funds come from the newly created loot model, so the log shows what the
                // factory produced for this id.
                BattleCoreLogger.Log("Drop loot:" + loot.vo.funds + " , x = " + tile.position.x + ", y = " + tile.position.y + "(uid = " + tile.uid + ")");

                return loot;
            }

            return null;
        }
    }
}
