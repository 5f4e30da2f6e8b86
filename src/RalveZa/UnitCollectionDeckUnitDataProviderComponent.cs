/*
 * Lists the current deck's Senso, super and unit classes at their current upgrade levels for
 * display as deck buttons. It drops missing levels, orders the rest by deploy cost and then class
 * id, and keeps the first maxNumberOfUnits entries.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
  public class UnitCollectionDeckUnitDataProviderComponent : UnitCollectionDataProviderAbstact
  {
    // Fields
    public int maxNumberOfUnits = 8;


    // Methods
    public override EntityUpgrade[] ProviderCollectionData()
    {
      if (this.deckCollectionService.currentDeck == null)
      {
        return null;
      }

      List<EntityUpgrade> list = new CatalogVO<EntityUpgrade>();
      // Senso classes are added first, then supers, then units, but the sort below discards this
      // grouping.
      list.AddRange(deckCollectionService.currentDeck.sensoClasses.Select(sensoClass => entityUpgradeService.GetCurrentUpgradeLevelForClass(sensoClass)));
      list.AddRange(deckCollectionService.currentDeck.supers.Select((superClass) => entityUpgradeService.GetCurrentUpgradeLevelForClass(superClass)));
      list.AddRange(deckCollectionService.currentDeck.unitClasses.Select(
          (unitClass) => entityUpgradeService.GetCurrentUpgradeLevelForClass(unitClass)));
      list = list.Where(upgrade => !(upgrade == null)).ToList();
      list = list.OrderBy((x) => x.deployCost).ThenBy((x) => x.classId).ToList();
      // Trims from the end after sorting, so the most expensive entries go first. Ten entries with
      // a cap of 8 lose the two highest-cost ones.
      while (list.Count > maxNumberOfUnits)
      {
        list.RemoveAt(list.Count - 1);
      }
      return list.ToArray();
    }

    public override UnitCollectionType GetCollectionType()
    {
      return UnitCollectionType.CollectionTypeDeck;
    }
  }
}
