/*
 * Live, mutable state of one player during a match, built from a PlayerStateVO plus that player's
 * match settings and turned back into a VO by ToVO. The player holds a list of non-building units
 * and a list of buildings. AddUnit, AddBuilding, DestroyUnit and RemoveBuilding keep these lists
 * and the owner fields in step. Queries filter the lists for HQs, unit ids, classes and types, and
 * total the funds income that units generate.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace RalveZa
{
    public class PlayerStateModel
    {
        /// <summary>
        /// Holds null, so comparing a unit's owner against it is the same as a null test.
        /// </summary>
        public static PlayerStateModel NEUTRAL_UNIT_OWNER = null;
        
        /// <summary>
        /// Copies values out of the VO. fundsIncome, usedSuperPowers and usedUnits get new lists,
        /// but hqDeployedUnits is the VO's own list. units and buildings start empty and are filled
        /// through AddUnit and AddBuilding, and the team starts as Neutral. paintedTiles isn't set
        /// here and stays null until assigned, and vo.fundsIncome must not be null.
        /// </summary>
        public PlayerStateModel(string id, PlayerStateVO vo, PlayerMatchSettingsModel settingsVo)
        {
            this.vo = vo;
            this.matchSettings = settingsVo;

            this.id = id;
            team = PlayerTeam.Neutral;
            funds = vo.funds;
            maxDeployedHQUnits = vo.maxDeployedHQUnits;
            hqDeployedUnits = vo.hqDeployedUnits;
            units = new List<UnitModel>();
            buildings = new List<BuildingModel>();
            stats = new MatchPlayerStatsModel(vo.stats);
            fundsIncome = new List<int>(vo.fundsIncome);
            fundsMax = vo.fundsMax;
            objectivesBonusPoints = vo.objectivesBonusPoints;
            customStateData = vo.custom_state_data;
            selectedCeoUnitID = vo.selectedCeoUnitID;
            objectiveStates = vo.objectiveStates.ConvertAll(state => new ObjectiveStateModel(state));
            objectivePointsUsed = vo.objectivesPointsUsed;
            usedSuperPowers = new List<string>(vo.usedSuperPowers);
            usedUnits = new List<string>(vo.usedUnits);
        }

        /// <summary>
        /// Initial state of the player
        /// </summary>
        public PlayerStateVO vo { get; private set; }

        public PlayerMatchSettingsModel matchSettings { get; private set; }
        public string id { get; private set; }
        public PlayerTeam team { get; set; }
        public int funds { get; set; }
        public int objectivesBonusPoints { get; set; }
        public string customStateData { get; set; }
        public int maxDeployedHQUnits { get; set; }
        public List<string> hqDeployedUnits { get; set; }
        public List<TileModel> paintedTiles { get; set; }
        public List<UnitModel> units { get; private set; }
        public List<BuildingModel> buildings { get; private set; }
        public MatchPlayerStatsModel stats { get; private set; }
        public string selectedCeoUnitID { get; set; }
        public int objectivePointsUsed { get; set; }
        public List<string> usedSuperPowers { get; private set; }
        public List<string> usedUnits { get; private set; }
        public int accumulatedResponseReward { get; set; }
        public List<ObjectiveStateModel> objectiveStates { get; private set; }
        public List<int> fundsIncome { get; set; }

        public int fundsMax { get; private set; }

        public int GetNumberOfAliveUnits()
        {
            return units.Count;
        }

        /// <summary>
        /// Returns the live list, not a copy, and doesn't check isAlive; changes made by the caller
        /// affect this player directly.
        /// </summary>
        public List<UnitModel> GetAliveUnits()
        {
            return this.units;
        }

        /// <summary>
        /// Refuses units owned by another player. For a building unit, it first removes the
        /// BuildingModel on the unit's tile, which assumes currentTile is set. It then clears the
        /// tile only if the tile still points at this unit, so a tile holding another unit is left
        /// alone, and finally drops the unit from units.
        /// </summary>
        public void DestroyUnit(UnitModel unit)
        {
            if (unit.owner != this)
            {
                BattleCoreLogger.Warn("Trying to destroy a unit that is not owned by player" + unit);
                return;
            }

            if (unit.isBuilding)
            {
                RemoveBuilding(unit.currentTile.terrain as BuildingModel);
            }

            if (unit.currentTile != null && unit.currentTile.unit == unit)
            {
                unit.currentTile.unit = null;
            }

            this.units.Remove(unit);
        }

        /// <summary>
        /// Removes the building and its associated unit from this player's lists; List.Remove just
        /// returns false if either is absent. Owner fields are left unchanged.
        /// </summary>
        public void RemoveBuilding(BuildingModel building)
        {
            if (building.owner != this)
            {
                BattleCoreLogger.Warn("Trying to remove a building that is not owned by player" + building);
                return;
            }

            this.buildings.Remove(building);

            if (building.associatedUnitBuilding != null)
            {
                this.units.Remove(building.associatedUnitBuilding);
            }
        }

        public bool HasHq
        {
            get { return GetBuildingsWithId("hq").Count > 0; }
        }

        /// <summary>
        /// Returns null when the player has no building with id hq.
        /// </summary>
        public BuildingModel Hq
        {
            get { return HasHq ? GetHqs()[0] : null; }
        }

        public List<BuildingModel> GetHqs()
        {
            return GetBuildingsWithId("hq");
        }

        public List<BuildingModel> GetBuildingsWithId(string buildingId)
        {
            return buildings.Where(bm => bm.id == buildingId).ToList();
        }

        public List<UnitModel> GetAllUnitsWithId(string unitId)
        {
            return GetAliveUnits().Where(unit => unit.id == unitId).ToList();
        }

        public List<UnitModel> GetAllUnitsOfClass(string unitClass)
        {
            return GetAliveUnits().Where(unit => unit.unitClass == unitClass).ToList();
        }

        public List<UnitModel> GetUnitsOfType(string unitType)
        {
            return GetAliveUnits().Where(unit => unit.unitType.Contains(unitType)).ToList();
        }

        public override string ToString()
        {
            return this.id;
        }

        /// <summary>
        /// Sets the owner on the building and its associated unit, but adds only the building to a
        /// list. It doesn't remove the building from a previous owner's list, and adding the same
        /// building twice lists it twice.
        /// </summary>
        public void AddBuilding(BuildingModel capturingBuilding)
        {
            capturingBuilding.owner = this;
            buildings.Add(capturingBuilding);

            if (capturingBuilding.associatedUnitBuilding != null)
            {
                capturingBuilding.associatedUnitBuilding.owner = this;
            }
        }

        /// <summary>
        /// Building units get this owner but stay out of units, so they are reached through their
        /// building's associatedUnitBuilding.
        /// </summary>
        public void AddUnit(UnitModel unit)
        {
            unit.owner = this;
            if (!unit.isBuilding)
            {
                units.Add(unit);
            }
        }

        /// <summary>
        /// Only living units count. For example, alive units generating 10 and 0, a dead unit
        /// generating 50 and one building whose alive unit generates 25 total 35.
        /// </summary>
        public int GetUnitGeneratedFundsIncome()
        {
            var income = 0;

            foreach (UnitModel unit in units)
            {
                if (unit.isAlive)
                {
                    income += unit.generatedFundsIncome;
                }
            }

            foreach (BuildingModel building in buildings)
            {
                if (building.associatedUnitBuilding != null && building.associatedUnitBuilding.isAlive)
                {
                    income += building.associatedUnitBuilding.generatedFundsIncome;
                }
            }

            return income;
        }

        public int GetNrOfUnitsThatCanMove()
        {
            return units.Count(u => !u.isMostlyExhausted() && u.currentTile != null);
        }

        /// <summary>
        /// hqDeployedUnits is passed as the same list, while fundsIncome, usedSuperPowers and
        /// usedUnits are copied. paintedTiles must be non-null here, since each tile is turned into
        /// its uid.
        /// </summary>
        public PlayerStateVO ToVO()
        {
            var vo = new PlayerStateVO
                     {
                         funds = funds,
                         maxDeployedHQUnits = maxDeployedHQUnits,
                         hqDeployedUnits = hqDeployedUnits,
                         stats = stats.ToVO(),
                         fundsIncome = fundsIncome.ToList(),
                         fundsMax = fundsMax,
                         objectivesBonusPoints = objectivesBonusPoints,
                         paintedTileIds = paintedTiles.ConvertAll(t => t.uid),
                         selectedCeoUnitID = selectedCeoUnitID,
                         objectiveStates = objectiveStates.ConvertAll(state => state.ToStateVO()),
                         custom_state_data = customStateData,
                         objectivesPointsUsed = objectivePointsUsed,
                         usedSuperPowers = new List<string>(usedSuperPowers),
                         usedUnits = new List<string>(usedUnits),
                     };
            return vo;
        }
    }
}
