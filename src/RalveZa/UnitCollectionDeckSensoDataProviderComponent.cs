/*
 * Lists the current upgrade levels of the current deck's Senso classes in deck order and drops
 * classes with no current level. Returns null when no deck is selected.
 */
using System.Linq;

namespace RalveZa
{
  public class UnitCollectionDeckSensoDataProviderComponent : UnitCollectionDataProviderAbstact
  {
    public override EntityUpgrade[] ProviderCollectionData()
    {

      if (deckCollectionService.currentDeck == null)
      {
        return null;
      }

      var result =
          deckCollectionService.currentDeck.sensoClasses.Select(sensoClass => entityUpgradeService.GetCurrentUpgradeLevelForClass(sensoClass))
              .Where(item => {
                  return item != null;
              }).ToList();
      return result.ToArray();
    }

    public override UnitCollectionType GetCollectionType()
    {
      return UnitCollectionType.CollectionTypeDeck;
    }
  }
}
