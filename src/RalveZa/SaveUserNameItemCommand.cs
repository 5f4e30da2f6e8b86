/*
 * Stores the user's first inventory item tagged with the NAME_TURBO_USERNAME category on the user
 * model. When no such item exists, it logs a message and leaves turboUserNameItem unchanged.
 */
namespace RalveZa
{
    using strange.extensions.command.impl;

    public class SaveUserNameItemCommand : Command
    {

        [Inject]
        public INetworkService networkService { get; set; }

        [Inject]
        public IMessageService messageService { get; set; }

        [Inject]
        public IInventoryService inventoryService { get; set; }

        [Inject]
        public IUserModel userModel { get; set; }

        public override void Execute()
        {
			string categoryId = InventoryCategory.NAME_TURBO_USERNAME.id;
			if(inventoryService.GetItemsByTagId(categoryId).Count == 0)
			{
				Logger.Log("NAME_TURBO_USERNAME item does not exists", GameLoggerLevel.UI);
				return;
			}
			// The lookup runs a second time here; the count check above ensures index 0 exists
			// when both calls return the same list.
			userModel.turboUserNameItem = inventoryService.GetItemsByTagId(categoryId)[0];
        }
    }
}
