/*
 * Drives the flat gacha reveal. When the view's gacha is set, a gacha/open request goes out for
 * that item. On success the local inventory and balance are updated before the view shows the
 * granted items. On failure, or on a tap on the dismiss area, the modal is popped.
 */
using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Opens the view's gacha on the server and reveals what it gave, as the 3D reveal does
    /// (GachaItemRevealMediator): the gacha leaves the inventory, its items join it and its coins the balance.
    /// </summary>
    public class GachaCardReveal2DMediator : ListenerMediator
    {
        [Inject]
        public GachaCardReveal2DView view { get; set; }

        [Inject]
        public INetworkService networkService { get; set; }

        [Inject]
        public IInventoryService inventoryService { get; set; }

        [Inject]
        public INavigationService navigationService { get; set; }

        [Inject]
        public UpdateBalanceSignal updateBalanceSignal { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            // Each assignment to view.gachaToOpen dispatches this signal, so each one sends its
            // own open request.
            RegisterListener<ItemVO>(view.gachaToOpenSetSignal, OpenGacha, ListenerMediationEvent.ON_REGISTER, ListenerMediationEvent.ON_REMOVE);
            RegisterListener<InputDetectable>(view.dismissInputDetectable.inputClickSignal, OnDismiss);
        }

        private void OpenGacha(ItemVO gacha)
        {
            GachaRequestVO request = new GachaRequestVO(gacha.item_id);
            request.onSuccess = delegate (GachaResponseVO response)
            {
                // The opened gacha is removed from the cache by id before each granted item is
                // added, so the cache reflects the exchange before the balance and view update.
                inventoryService.RemoveInventoryItemsById(new List<string> { gacha.item_id });
                foreach (ItemVO item in response.inventory_items)
                {
                    inventoryService.AddItemToCache(item);
                }
                updateBalanceSignal.Dispatch(response.currency_balance, false);
                view.ShowRevealedItems(response.inventory_items);
            };
            request.onFailure = delegate (GachaResponseVO response)
            {
                // Logs return_info when present and error otherwise, then pops the modal because
                // no items will be revealed.
                Logger.Error(response.return_info != null ? response.return_info : response.error);
                navigationService.PopModalView();
            };
            networkService.ExecuteRequest<GachaResponseVO>(request);
        }

        private void OnDismiss(InputDetectable input)
        {
            navigationService.PopModalView();
        }
    }
}
