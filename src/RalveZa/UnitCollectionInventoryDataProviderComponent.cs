/*
 * Lists the upgrades shown in the inventory collection. It takes the current level of each unit
 * from the inventory's latest sorted units and adds one current level per distinct super power
 * type. Entries already in the current deck are removed, and the rest are reordered so usable
 * entries precede unusable ones. Classes without a current upgrade level are skipped throughout.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
  public class UnitCollectionInventoryDataProviderComponent : UnitCollectionDataProviderAbstact
  {
    // Properties
    [Inject]
    public IComponentDataProvider componentDataProvider{ get; set; }


    // Methods
    public override EntityUpgrade[] ProviderCollectionData()
    {
      List<EntityUpgrade> list = new List<EntityUpgrade>();
      
      List<UnitModel> units = this.unitInventoryService.sortedUnits;
      UnitModel[] latestUnits = this.unitInventoryService.GetLatestSortedUnits(units);
      list.AddRange((from unit in latestUnits
        select this.entityUpgradeService.GetCurrentUpgradeLevelForClass(unit.unitClass)).Where(upgrade => !(upgrade == null)));
      
      var superComponents = this.componentDataProvider.allSuperPowerVOs;

      // Keyed by type, so duplicate super power entries collapse to one and the last entry of each
      // type is kept.
      var supersDict = new Dictionary<string, SuperPowerComponentVO>();
      foreach (SuperPowerComponentVO superVO in superComponents)
      {
          supersDict[superVO.type] = superVO;
      }
      superComponents = supersDict.Values.ToList();

      var superClasses = superComponents.Select(super => entityUpgradeService.GetCurrentUpgradeLevelForClass(super.type));
      var availableSuperClasses = superClasses.Where(upgrade => !(upgrade == null));
      list.AddRange(availableSuperClasses);
      // Deck entries are removed only when a current deck is set, as in the deck providers.
      if (this.deckCollectionService.currentDeck != null)
      {
        list.RemoveAll((EntityUpgrade upgrade) => this.deckCollectionService.currentDeck.sensoClasses.Contains(upgrade.classId));
        list.RemoveAll((EntityUpgrade upgrade) => this.deckCollectionService.currentDeck.unitClasses.Contains(upgrade.classId));
        list.RemoveAll((EntityUpgrade upgrade) => this.deckCollectionService.currentDeck.supers.Contains(upgrade.classId));
      }
      list = Sort(list);
      return list.ToArray();
    }

    /// <summary>
    /// A stable two-way partition: entries whose class is at level 0 with no skins owned move to
    /// the end. Both groups keep their input order, so [A usable, B not, C usable] becomes [A, C,
    /// B].
    /// </summary>
    public List<EntityUpgrade> Sort(List<EntityUpgrade> entities)
    {
      List<EntityUpgrade> available = new List<EntityUpgrade>();
      List<EntityUpgrade> unavailable = new List<EntityUpgrade>();
      foreach (EntityUpgrade entity in entities)
      {
        // Looks up the current level again by class instead of reading the entity's own
        // upgradeLevel.
        if (this.entityUpgradeService.GetCurrentUpgradeLevelForClass(entity.classId).upgradeLevel == 0 && this.unitInventoryService.NumberOfUnitSkinsOwned(entity.skinId) == 0)
        {
          unavailable.Add(entity);
        }
        else
        {
          available.Add(entity);
        }
      }
      available.AddRange(unavailable);
      return available;
    }

    public override UnitCollectionType GetCollectionType()
    {
      return UnitCollectionType.CollectionTypeInventory;
    }
  }
}
