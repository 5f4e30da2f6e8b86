/*
 * Decides after login whether the consent popup must be shown. When the skip flag is set, or the
 * inventory already holds a GDPR_ACCEPTED item, the login response goes straight out through the
 * confirmed signal. Otherwise, including when the inventory request fails, the GDPR mediator in
 * the scene is enabled with the login response. A separate helper deletes the GDPR_ACCEPTED item
 * on the server when no PUZZLE_MISSIONS_VIEWED item exists and then drops it from the local cache.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.command.impl;

namespace RalveZa
{
    public class GDPRPopupCommand : Command
    {
        [Inject]
        public LoginResponseVO loginResponseVO { get; set; }
        [Inject]
        public GDPRConfirmedSignal gdprConfirmedSignal { get; set; }
        [Inject]
        public IInventoryService inventory { get; set; }
        [Inject]
        public INetworkService networkService { get; set; }

        private GameObject gdprGameObject;
        private GDPRMediator gdprMediator;

        public override void Execute()
        {
            if (GameProperties.skipGDPR)
            {
                gdprConfirmedSignal.Dispatch(loginResponseVO);
                return;
            }

            Logger.Log("GDPR Popup!");

            inventory.RequestInventory(InventoryCategory.GDPR_ACCEPTED, OnInventoryRetrieved);
        }

        private void OnInventoryRetrieved(List<ItemVO> items, bool success)
        {
            if (success)
            {
                // Any item at all under the GDPR_ACCEPTED category counts as prior consent; a
                // count of 0 falls through to the popup.
                if (items.Count > 0)
                {
                    // found gdpr data so user has already gone through this
                    gdprConfirmedSignal.Dispatch(loginResponseVO);
                    return;
                }
                // Needs an active GameObject tagged GDPR carrying a GDPRMediator, since
                // FindGameObjectWithTag returns null when none is found.
                gdprGameObject = GameObject.FindGameObjectWithTag("GDPR");
                gdprMediator = gdprGameObject.GetComponent<GDPRMediator>();
                gdprMediator.EnableGDPR(loginResponseVO);
            }
            else
            {
                Logger.Error("FATAL ERROR : Could not retrieve items from inventory");
                // Without the inventory state, ask for consent again.
                gdprGameObject = GameObject.FindGameObjectWithTag("GDPR");
                gdprMediator = gdprGameObject.GetComponent<GDPRMediator>();
                gdprMediator.EnableGDPR(loginResponseVO);
            }
        }

        private void DeleteGDPRItem()
        {
            ItemVO puzzleCompleteInventoryItem = inventory.GetItemByTagId(InventoryCategory.PUZZLE_MISSIONS_VIEWED.id);
            // The delete is only sent when the puzzle-missions-viewed item is absent from the
            // cached inventory.
            if (puzzleCompleteInventoryItem == null)
            {
                Logger.Debug("Deleting gdpr data item");
                DeleteItemRequestVO request = new DeleteItemRequestVO(new List<string>() { InventoryCategory.GDPR_ACCEPTED.id });
                request.onSuccess = (response) => {
                    if (response.items.Count > 0)
                    {
                        // Only the first returned item's id is removed from the local cache, even
                        // if the response lists several.
                        inventory.RemoveInventoryItemsById(new List<string>() { response.items[0].item_id });
                    }
                };
                request.onFailure = (response) => {
                    Logger.Error("Failed to delete gdpr data object: " + response.error);
                };

                networkService.ExecuteRequest(request);
            }

        }

    }
}
