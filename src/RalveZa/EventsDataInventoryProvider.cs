/*
 * Inventory provider for EventVO lists, bound to the EVENTS inventory category.
 */
namespace RalveZa
{
	public class EventsDataInventoryProvider : BaseListInventoryDataProvider<EventVO>
	{
		public override InventoryCategoryBase inventoryCategory { get { return InventoryCategory.EVENTS; } }
	}
}
