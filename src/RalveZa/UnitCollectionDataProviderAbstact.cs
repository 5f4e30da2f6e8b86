/*
 * Builds the per-class UnitCollectionButtonData shared by all unit collection lists. Subclasses
 * supply the upgrades to show through ProviderCollectionData and the collection type stamped into
 * each record. GetButtonData combines the current upgrade level, skin counts, upgrade
 * availability, deck membership, rarity colors and unlock tier from the injected services.
 */
using UnityEngine;

namespace RalveZa
{
  public abstract class UnitCollectionDataProviderAbstact : MonoBehaviour
  {
    // Properties
    [Inject]
    public IEntityUpgradeService entityUpgradeService{ get; set; }

    [Inject]
    public IUnitInventoryService unitInventoryService{ get; set; }

    [Inject]
    public IBundledTexturesLibrary bundledTexturesLibrary{ get; set; }

    [Inject]
    public IDeckCollectionService deckCollectionService{ get; set; }

    [Inject]
    public IRarityColorService rarityColorService{ get; set; }

    [Inject]
    public ICredDataProvider credData{ get; set; }


    // Methods
    public abstract EntityUpgrade[] ProviderCollectionData();

    public virtual UnitCollectionButtonData GetButtonData(string classId)
    {
      EntityUpgrade currentUpgradeLevelForClass = this.entityUpgradeService.GetCurrentUpgradeLevelForClass(classId);
      // Defaults to locked when the class has no current upgrade level. The lines after this still
      // read that upgrade's fields.
      UpgradeAvailabityStatus upgradeAvailability = UpgradeAvailabityStatus.UNAVAILABLE_LOCKED;
      if (currentUpgradeLevelForClass != null)
      {
        upgradeAvailability = this.entityUpgradeService.GetUpgradeAvailabityStatus(currentUpgradeLevelForClass);
      }
      UnitCollectionButtonData unitCollectionButtonData = new UnitCollectionButtonData();
      unitCollectionButtonData.entityUpgrade = currentUpgradeLevelForClass;
      unitCollectionButtonData.numberOfUnitSkinsOwned = this.unitInventoryService.NumberOfUnitSkinsOwned(currentUpgradeLevelForClass.skinId);
      unitCollectionButtonData.numberOfUnitSkinsRequiredForNextUpgrade = this.entityUpgradeService.GetNumberOfSkinsRequiredForNextUpgrade(classId);
      unitCollectionButtonData.isNew = this.unitInventoryService.IsUnitNewlyDiscovered(classId);
      unitCollectionButtonData.upgradeAvailability = upgradeAvailability;
      // In use when the current deck holds the class; with no current deck nothing is in use.
      unitCollectionButtonData.alreadyInUse = this.deckCollectionService.currentDeck != null && this.deckCollectionService.ContainsClass(currentUpgradeLevelForClass.classId);
      unitCollectionButtonData.collectionType = this.GetCollectionType();
      unitCollectionButtonData.rarityColors = this.rarityColorService.GetRarityColors(currentUpgradeLevelForClass.rarityId);
      // Every tier is checked and each match overwrites the previous one, so the last tier in
      // tierData listing the class wins. With no match, tier keeps its default.
      foreach (TierVO tierVO in this.credData.tierData)
      {
        if (tierVO.unlocked_unit_classes.Contains(classId))
        {
          unitCollectionButtonData.tier = tierVO.tier;
        }
      }
      return unitCollectionButtonData;
    }

    public abstract UnitCollectionType GetCollectionType();
  }
}
