using System.Collections.Generic;
using strange.extensions.promise.impl;

namespace RalveZa
{
    /// <summary>
    /// IAP option handling.
    /// Not responsible for purchase processing logic - simply detects and provides the purchase data back.
    /// </summary>
    public interface IIAPService
    {
        /// <summary>
        /// Request product list from IAP stores.  
        /// Generic request that is platform agnostic but platform dependent in implmentation.
        /// Initiates a Google Play Store IAP request for products, get callback with products info 
        /// (localized currency, price, etc.) and notifies any subscriber
        /// </summary>
        void LoadProducts();

        /// <summary>
        /// Returns the product entry IDs of the current loaded Product Entries
        /// </summary>
        /// <returns>The product entry identifier.</returns>
        List<string> GetProductEntryIds();

        /// <summary>
        /// Handles the in app purchase.
        /// </summary>
        /// <param name="paramPurchaseEntryData">Parameter purchase entry data.</param>
        Promise<PurchaseResponseVO, bool> HandleInAppPurchase(PurchaseEntryData paramPurchaseEntryData);

        /// <summary>
        /// Updates the localization of the price based on what is loaded and returned from the Play Store.
        /// </summary>
        /// <param name="entryVo">Entry vo.</param>
        void UpdateLocalizedPrice(ProductEntryVO entryVo);
    }
}
