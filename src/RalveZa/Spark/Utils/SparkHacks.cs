/*
 * Static helpers over process-wide caches. Unit models are built lazily from unitData through
 * unitModelFactory, and a damage table is memoized per attacker and target id through
 * combatCalculation. A per-unit record keeps the target class it damages most. The three static
 * services must be assigned before the first call that builds the cache or computes damage.
 * filterUnitUid is shared mutable state that SparkAgent and the weighted-action expert reset to
 * NO_FILTER.
 */
using System.Collections.Generic;
using System.Linq;
using RalveZa.Spark.Utils;

namespace RalveZa.Spark.Utils
{
    // A collection of hacks needed to just get something up and running.
    public static class SparkHacks
    {
        public static IUnitDataProvider unitData;
        public static IUnitModelFactory unitModelFactory;
        public static ICombatCalculations combatCalculation;

        /// <summary>
        /// Built on first use by GetAllUnitModels or GetUnitModel; setting it to null forces a
        /// rebuild on the next call.
        /// </summary>
        public static Dictionary<string, UnitModel> unitModelCache;
        private static Dictionary<string, string> weakestMap = new Dictionary<string, string>();
        /// <summary>
        /// Maps attacker id to target id to damage. Zero results are cached too, so each pair is
        /// computed once.
        /// </summary>
        private static Dictionary<string, Dictionary<string, int>> damageMap = new Dictionary<string, Dictionary<string, int>>();

        public const int NO_FILTER = -1;
        public static int filterUnitUid = NO_FILTER;

        public static string GetWeakestUnitId( string unitId )
        {
            if ( unitId == null )
            {
                return null;
            }

            // A unit is recorded only when some target takes positive damage. Units with no
            // damaging target are recomputed on every call and yield null.
            if ( !weakestMap.ContainsKey ( unitId ) )
            {
                UnitModel currentUnitModel = GetUnitModel( unitId );
                List<UnitModel> unitList = GetAllUnitModels();
                UnitModel weakest = null;
                int highestDamage = 0;
                foreach( UnitModel unit in unitList )
                {
                    // Strict comparison keeps the first unit on ties; for example, damages 4, 9, 9
                    // pick the second unit.
                    int damage = GetHighestDamageAgainstUnit( currentUnitModel, unit );
                    if( damage > highestDamage )
                    {
                        highestDamage = damage;
                        weakest = unit;
                    }
                }

                if ( weakest != null )
                {
                    // The class, not the unit id, is stored, so callers match on unitClass.
                    weakestMap[unitId] = weakest.unitClass;
                }
            }

            string weakestId;
            weakestMap.TryGetValue( unitId, out weakestId );
            return weakestId;
        }

        public static List<UnitModel> GetWeakestUnitsFromList( string unitId, List<UnitModel> units )
        {
            string weakestClassString = GetWeakestUnitId( unitId );

            if ( weakestClassString != null )
            {
                // Keeps units of the recorded class that still have positive hp.
                return (from unit in units where (unit.unitClass == weakestClassString && unit.hp > 0) select unit).ToList();
            }

            return new List<UnitModel>();
        }

        public static string GetWeakestOpponentByUnitId ( string unitId, List<UnitModel> units )
        {
            UnitModel currentUnitModel = GetUnitModel( unitId );
            return GetWeakestOpponentByUnitId( currentUnitModel, units );
        }

        /// <summary>
        /// Returns the class of the target taking the most damage, keeping the earliest on ties. It
        /// returns null when the list is empty or no target takes damage.
        /// </summary>
        public static string GetWeakestOpponentByUnitId ( UnitModel unit, List<UnitModel> units )
        {
            string weakestClassString = null;
            int highestDamage = 0;

            foreach ( UnitModel targetUnit in units )
            {
                int damage = GetHighestDamageAgainstUnit( unit, targetUnit );

                if( damage > highestDamage )
                {
                    weakestClassString = targetUnit.unitClass;
                    highestDamage = damage;
                }
            }

            return weakestClassString;
        }

        public static int GetHighestDamageAgainstUnit( string unitId, string targetUnitId )
        {
            if( damageMap.ContainsKey( unitId ) && damageMap[unitId].ContainsKey( targetUnitId ) )
            {
                return damageMap[unitId][targetUnitId];
            }

            UnitModel targetUnitModel = GetUnitModel( targetUnitId );
            return GetHighestDamageAgainstUnit( unitId, targetUnitModel );
        }

        public static UnitModel GetClosestUnit( List<UnitModel> unitList, TileModel targetTile, out float closestDistance )
        {
            // 5000 is the starting bound, so units at distance 5000 or more are never chosen, and
            // it stays in closestDistance when null is returned.
            closestDistance = 5000;

            if ( targetTile == null )
            {
                Logger.Error ("Tile is null!");
                return null;
            }

            // The do-while below reads index 0 before testing, so empty lists must return here.
            if (unitList == null || unitList.Count == 0) {
                return null;
            }

            int index = 0;
            UnitModel closestUnit = null;

            do
            {
                UnitModel unitSelected = unitList [index];
                index++;
                // index is advanced before these continues, so skipping null units or tiles cannot
                // loop forever.
                if (unitSelected == null) {
                    continue;
                }

                TileModel unitTile = unitSelected.currentTile;

                if (unitTile == null) {
                    continue;
                }

                int distance = targetTile.Distance (unitTile);

                // Strict comparison keeps the earliest unit among equal distances; for example,
                // distances 3, 7, 3 select the first.
                if ( distance < closestDistance )
                {
                    closestDistance = distance;
                    closestUnit = unitSelected;
                }
            } while( index < unitList.Count);

            return closestUnit;
        }

        public static int GetHighestDamageAgainstUnit( string unitId, UnitModel targetUnit )
        {
            if ( targetUnit == null )
            {
                return 0;
            }

            if( damageMap.ContainsKey( unitId ) && damageMap[unitId].ContainsKey( targetUnit.id ) )
            {
                return damageMap[unitId][targetUnit.id];
            }

            UnitModel unitModel = GetUnitModel( unitId );
            return GetHighestDamageAgainstUnit( unitModel, targetUnit );
        }

        public static int GetHighestDamageAgainstUnit( UnitModel unit, UnitModel targetUnit )
        {
            if ( unit == null || targetUnit == null )
            {
                return 0;
            }

            if( damageMap.ContainsKey( unit.id ) && damageMap[unit.id].ContainsKey( targetUnit.id ) )
            {
                return damageMap[unit.id][targetUnit.id];
            }

            int damage = 0;
            // Damage stays zero when no best attack is found, and that zero is memoized like any
            // other result.
            AttackComponentModel result = combatCalculation.GetBestAttack( unit, targetUnit, true );

            if( result != null )
            {
                TotalAttackDamageResult attackResult = combatCalculation.CalculateAttackResult( unit, targetUnit, result, false );
                damage = attackResult.totalDamage;
            }

            if( !damageMap.ContainsKey( unit.id ) )
            {
                damageMap[unit.id] = new Dictionary<string, int>();
            }

            damageMap[unit.id][targetUnit.id] = damage;
            return damage;
        }

        public static List<UnitModel> GetAllUnitModels()
        {
            if( unitModelCache == null )
            {
                unitModelCache = CreateUnitCache();
            }

            // Returns a new list, so callers can modify it without touching the cache.
            return new List<UnitModel>( unitModelCache.Values );
        }

        public static UnitModel GetUnitModel( string unitId )
        {
            if( unitModelCache == null )
            {
                unitModelCache = CreateUnitCache();
            }

            // A missing id logs an error and returns null, which the damage methods above treat as
            // zero damage.
            if( !unitModelCache.ContainsKey( unitId ) )
            {
                SparkLogger.Error( string.Format( "Could not find cached unit with ID '{0}'", unitId ) );
                return null;
            }

            return unitModelCache[unitId];
        }

        public static Dictionary<string, UnitModel> CreateUnitCache()
        {
            Dictionary<string, UnitModel> unitCache = new Dictionary<string, UnitModel>();

            foreach( UnitVO unitVO in unitData )
            {
                UnitModel unitModel = unitModelFactory.CreateUnitModel( unitVO );
                // Units the factory cannot build are skipped with a warning; duplicate ids keep
                // the last model.
                if( unitModel == null )
                {
                    SparkLogger.Warn( string.Format( "Could not create '{0}' unitl.", unitVO.id ) );
                    continue;
                }

                unitCache[unitVO.id] = unitModel;
            }

            return unitCache;
        }

        public static string GetUnitClassFromUnitType( string unitType )
        {
            // unitType is used as a cache id, so it must be a key present in the cache.
            UnitModel unitModel = GetUnitModel( unitType );
            return unitModel.unitClass;
        }
    }
}
