/*
 * Loads unit data from a single manifest under the id "unit". During Verify it builds lookup
 * caches: rows grouped by class, a base unit model per keyed entry, the building and senso subsets
 * of those models, and a map from each visual key to the unit and value that first define it.
 * These caches are built only in Verify, so every lookup depends on Verify having run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa
{
    public class UnitDataProvider : MatchDataProvider<UnitVO>, IUnitDataProvider
    {
        
        // Just an index for lookup on unit class, to make sure only one of each to be created
        private Dictionary<string, List<UnitVO>> unitsPerClassLookup;
        
        /// <summary>
        /// allBuildings and allSensos are replaced by new dictionaries on each refresh, while
        /// allUnitModels and skinVisualLookup are cleared and refilled, so references held to the
        /// first two go stale.
        /// </summary>
        public Dictionary<string, UnitModel> allUnitModels { get; private set; }
        public Dictionary<string, UnitModel> allSensos { get; private set; }
        public Dictionary<string, UnitModel> allBuildings { get; private set; }
        public Dictionary<string, KeyValuePair<UnitModel, string>> skinVisualLookup { get; private set; }
        
        [Inject]
        public IUnitModelFactory unitModelFactory { get; set; }

        public UnitDataProvider()
        {
            allUnitModels = new Dictionary<string, UnitModel>();
            allSensos = new Dictionary<string, UnitModel>();
            allBuildings = new Dictionary<string, UnitModel>();
            skinVisualLookup = new Dictionary<string, KeyValuePair<UnitModel, string>>();
        }
        
        protected override string GetDataId()
        {
            return "unit";
        }
        protected override DataLoadMethod GetDataLoadMethod()
        {
            return DataLoadMethod.SingleManifest;
        }

        public override void Verify()
        {
            base.Verify();
            UpdateCaches();
        }

        /// <summary>
        /// Unknown classes get a new empty list. Known classes return the cached list itself, so
        /// changes made by the caller show up in later lookups.
        /// </summary>
        public List<UnitVO> GetUnitVOListForClass(string unitClass)
        {
            List<UnitVO> unitsPerClass;
            if (!unitsPerClassLookup.TryGetValue(unitClass, out unitsPerClass))
            {
                return new List<UnitVO>();
            }
            return unitsPerClass;
        }

        /// <summary>
        /// Returns the first VO of the class whose upgrade_level matches, or null when none does;
        /// an unknown class is also logged.
        /// </summary>
        public UnitVO GetUnitVOForClassAndLevel(string unitClass, int level)
        {
            List<UnitVO> unitsPerClass;
            if (!unitsPerClassLookup.TryGetValue(unitClass, out unitsPerClass))
            {
                BattleCoreLogger.Error($"Could not find UnitVO for {unitClass}.{level}");
                return null;
            }
            // For now, just look for level
            return unitsPerClass.Where(unit => unit.upgrade_level == level).FirstOrDefault();
        }
        
        void UpdateCaches()
        {
            // Rebuilt from parsedData on every refresh by grouping the rows by unit_class.
            unitsPerClassLookup = parsedData
                .GroupBy(u => u.unit_class)
                .ToDictionary(
                    g => g.Key,
                    g => g.ToList()
                );
            
            // update caches
            allUnitModels.Clear();
            skinVisualLookup.Clear();
            foreach (UnitVO unitVo in keyedData.Values)
            {
                // Each data-row is an instance of a unit (which has synergy modifiers)
                // However, for new unit classes, we want a blank/base unitModel
                UnitModel unitModel = unitModelFactory.CreateUnitModel(unitVo.id, -1); 
                allUnitModels.Add(unitVo.id, unitModel);
            }

            // Both subsets are keyed by model id, and ToDictionary throws if two models share one.
            allBuildings = allUnitModels.Values
                .Where(m=>m.isBuilding)
                .ToDictionary(m => m.id, m=>m);
            allSensos = allUnitModels.Values
                .Where(m=>m.isSenso)
                .ToDictionary(m => m.id, m=>m);

            // what visual goes with skin?
            foreach (var kvp in allUnitModels)
            {
                // filter out buildings
                if (allBuildings.ContainsKey(kvp.Key))
                    continue;
                
                foreach (var visualKvp in kvp.Value.UnitVo.visual_ids)
                {
                    // The first unit enumerated that uses a visual key owns it. Later units with
                    // the same key are skipped, and buildings never claim a key.
                    if (skinVisualLookup.ContainsKey(visualKvp.Key))
                    {
                        continue; // already defined
                    }

                    var vkvp = new KeyValuePair<UnitModel, string>(kvp.Value, visualKvp.Value);
                    skinVisualLookup[visualKvp.Key] = vkvp;
                }
            }
        }
    }
}
