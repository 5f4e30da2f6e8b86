/*
 * Supplies the deck shown on a profile. It looks up the current upgrade level of every senso
 * class, super and unit class in currentDeck, drops null results, and sorts by deploy cost and
 * then class id. It keeps at most maxNumberOfUnits. currentDeck must be set before
 * ProviderCollectionData is called.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa {
    public class ProfileDeckUnitDataProviderComponent : UnitCollectionDataProviderAbstact
    {
        public int maxNumberOfUnits = 6;
        public UnitDeckVO currentDeck;

        public override EntityUpgrade[] ProviderCollectionData()
        {
            List<EntityUpgrade> upgrades = new CatalogVO<EntityUpgrade>();
            upgrades.AddRange(currentDeck.sensoClasses.Select(sensoClass => entityUpgradeService.GetCurrentUpgradeLevelForClass(sensoClass)));
            upgrades.AddRange(currentDeck.supers.Select(superClass => entityUpgradeService.GetCurrentUpgradeLevelForClass(superClass)));
            upgrades.AddRange(currentDeck.unitClasses.Select(unitClass => entityUpgradeService.GetCurrentUpgradeLevelForClass(unitClass)));
            // Null lookups are removed here, before the sort reads deployCost and classId from
            // each entry.
            upgrades = upgrades.Where(upgrade => upgrade != null).ToList();
            upgrades = upgrades.OrderBy(x => x.deployCost).ThenBy(x => x.classId).ToList();
            // Trimming happens after sorting, so the cheapest units are kept. For example, with 8
            // entries and the default of 6, the two with the highest cost are removed from the
            // end, with ties broken by class id.
            while (upgrades.Count > maxNumberOfUnits) {
                upgrades.RemoveAt(upgrades.Count-1);
            }
            
            return upgrades.ToArray();
        }

        public override UnitCollectionType GetCollectionType() {
            return UnitCollectionType.CollectionTypeDeck;
        }
    }
}
