/*
 * Unit collection kinds: inventory, deck, or selection.
 */
namespace RalveZa
{
	public enum UnitCollectionType
	{
		CollectionTypeInventory,
		CollectionTypeDeck,
		Selection
	}
}
