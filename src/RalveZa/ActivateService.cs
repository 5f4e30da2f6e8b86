/*
 * Sends an item activation request to the server; on success it puts the returned items into the
 * inventory cache before the caller's handler runs, and on failure it logs the error and reports
 * success as false.
 */
namespace RalveZa
{
    /// <summary>
    /// Asks the server to activate an inventory item, and caches the item as the server answers it.
    /// </summary>
    public class ActivateService : IActivateService
    {
        [Inject]
        public INetworkService networkService { get; set; }
        [Inject]
        public IInventoryService inventoryService { get; set; }

        public void RequestActivateItem(string itemId, ActivateResponseHandler onActivateResponseHandler)
        {
            var requestVO = new ActivateItemRequestVO(itemId);
            requestVO.onSuccess = (responseVO) =>
            {
                // Caching comes first so the handler already finds the activated item's new state
                // in the inventory.
                inventoryService.AddItemsToCache(responseVO.items);
                onActivateResponseHandler?.Invoke(responseVO, true);
            };
            requestVO.onFailure = (responseVO) =>
            {
                Logger.Error("ActivateService : activation of " + itemId + " failed, return info: " + responseVO.return_info + " error: " + responseVO.error);
                onActivateResponseHandler?.Invoke(responseVO, false);
            };

            networkService.ExecuteRequest(requestVO);
        }
    }
}
