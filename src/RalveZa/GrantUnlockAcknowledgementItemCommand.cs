/*
 * Makes sure the player owns a FEATURE_ACKNOWLEDGEMENT inventory item and then refreshes feature
 * unlocks. If the cache already holds one, unlocks are refreshed at once. Otherwise the item is
 * created on the server, added to the cache on success, and an error is shown on failure. Unlocks
 * are refreshed when the request completes.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace RalveZa
{
    public class GrantUnlockAcknowledgementItemCommand : Command
    {
        [Inject]
        public INetworkService networkService { get; set; }
        [Inject]
        public IMessageService messageService { get; set; }
        [Inject]
        public IInventoryService inventoryService { get; set; }
        [Inject]
        public IFeatureLockingService featureLockingService { get; set; }

        public override void Execute()
        {
            string feedback_unlock = InventoryCategory.FEATURE_ACKNOWLEDGEMENT.id;
            // The check reads only the local inventory cache, so that cache must already be filled
            // from login for an existing item to be found.
            if (inventoryService.GetItemsByTagId(feedback_unlock).Count > 0)
            {
                featureLockingService.RetrieveUnlocks();
                Logger.Log("FEATURE_ACKNOWLEDGEMENT item exists", GameLoggerLevel.FEATURE_UNLOCK);
                return;
            }
            
            Retain();
            
            CreateItemRequestVO request = new CreateItemRequestVO(new List<string>() { feedback_unlock }, 1);

            request.onSuccess = (response) =>
            {
                Logger.Log("FEATURE_ACKNOWLEDGEMENT item granted", GameLoggerLevel.FEATURE_UNLOCK);
                inventoryService.AddItemsToCache(response.items);
            };

            request.onFailure = (response) =>
            {
                messageService.ShowError("Could not complete network call: " + response.error, true);
            };
            // The command stays retained until this handler runs, and unlocks are refreshed here,
            // on the request's completion, rather than only on success.
            request.onComplete = (response) =>
            {
                featureLockingService.RetrieveUnlocks();

                Release();
            };

            networkService.ExecuteRequest(request);
        }
    }
}
