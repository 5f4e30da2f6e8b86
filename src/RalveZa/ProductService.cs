/*
 * Fetches shop entries through one private Request method and stores each returned entry by id,
 * with the catalog version of the latest successful answer. A lookup by ids is answered from that
 * store when every id is already there; otherwise, and for any lookup by tags, a network request
 * is sent. CacheProductEntries prefetches only the missing ids with no handler, and
 * GetCachedProduct reads the store without sending a request.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalveZa
{
    /// <summary>
    /// Asks the server for shop entries and keeps every entry it answers by id. An entry asked for
    /// by id that is already kept is answered at once from the cache; entries asked for by tag are
    /// always asked for again, since the server may have new ones.
    /// </summary>
    public class ProductService : IProductService
    {
        [Inject]
        public INetworkService networkService { get; set; }

        /// <summary>
        /// Filled only by successful responses; an entry whose id is already kept is replaced by
        /// the newer one.
        /// </summary>
        Dictionary<string, ProductEntryVO> cachedProducts = new Dictionary<string, ProductEntryVO>();
        string productCatalogVersion;

        /// <summary>
        /// A null id becomes a null list, so the request is then made by tag alone.
        /// </summary>
        public void RequestProductEntry(string productShopEntryId, string tagId, ProductEntryResponseHandler onProductEntryResponseHandler)
        {
            List<string> entryIds = productShopEntryId == null ? null : new List<string> { productShopEntryId };
            RequestProductEntries(entryIds, tagId, onProductEntryResponseHandler);
        }

        public void RequestProductEntries(List<string> productShopEntryId, string tagId, ProductEntryResponseHandler onProductEntryResponseHandler)
        {
            // The cache answer needs a non-empty id list with every id kept. When a tag is given
            // alongside such ids, the tag is ignored on this path.
            if (productShopEntryId != null && productShopEntryId.Count > 0 && productShopEntryId.All(cachedProducts.ContainsKey))
            {
                var cachedResponse = new GetProductEntryResponseVO();
                cachedResponse.ack = true;
                // Items follow the order of the ids asked for, duplicates included. The version is
                // the last one a response gave, or null if no request has succeeded yet.
                cachedResponse.items = productShopEntryId.Select(id => cachedProducts[id]).ToList();
                cachedResponse.product_catalog_version = productCatalogVersion;
                onProductEntryResponseHandler?.Invoke(cachedResponse, true);
                return;
            }

            Request(productShopEntryId, tagId == null ? null : new List<string> { tagId }, onProductEntryResponseHandler);
        }

        public void RequestProductEntriesByTags(List<string> tags, ProductEntryResponseHandler onProductEntryResponseHandler)
        {
            Request(null, tags, onProductEntryResponseHandler);
        }

        /// <summary>
        /// Asks only for the entries not kept yet, and for nothing when every one is.
        /// </summary>
        public void CacheProductEntries(List<string> productEntryIds, string tagId = null)
        {
            // Example: ids [a, null, b, b] with only a kept give [b]. A null list throws here.
            List<string> missingIds = productEntryIds.Where(id => id != null && !cachedProducts.ContainsKey(id)).Distinct().ToList();
            if (missingIds.Count == 0)
            {
                return;
            }

            Request(missingIds, tagId == null ? null : new List<string> { tagId }, null);
        }

        public ProductEntryVO GetCachedProduct(string productShopEntryId)
        {
            ProductEntryVO product;
            // TryGetValue leaves product null for an unknown id and throws on a null id.
            cachedProducts.TryGetValue(productShopEntryId, out product);
            return product;
        }

        void Request(List<string> entryIds, List<string> tagIds, ProductEntryResponseHandler onProductEntryResponseHandler)
        {
            var requestVO = new GetProductEntryRequestVO(entryIds, tagIds);
            requestVO.onSuccess = (responseVO) =>
            {
                // Set before the items are stored, even when the response carries no items.
                productCatalogVersion = responseVO.product_catalog_version;
                if (responseVO.items != null)
                {
                    foreach (var entry in responseVO.items)
                    {
                        cachedProducts[entry.id] = entry;
                    }
                }

                onProductEntryResponseHandler?.Invoke(responseVO, true);
            };
            requestVO.onFailure = (responseVO) =>
            {
                Logger.Error("ProductService : product entries request failed, return info: " + responseVO.return_info + " error: " + responseVO.error);
                onProductEntryResponseHandler?.Invoke(responseVO, false);
            };

            networkService.ExecuteRequest(requestVO);
        }
    }
}
