using System.Collections.Generic;
using RalveZa;

namespace RalveZa
{
	/// <summary>
	/// Interface for the service to resolve product entries from arbitrary product/items.
	/// </summary>
	public interface IProductService
	{
		/// <summary>
		/// Requests the product entry by product shop entryId.
		/// </summary>
		/// <param name="productShopEntryId">Product shop entryId.</param>
		/// <param name="tagId">Tag identifier.</param>
		/// <param name="onProductEntryResponseHandler">On product entry response handler.</param>
		void RequestProductEntry(string productShopEntryId, string tagId, ProductEntryResponseHandler onProductEntryResponseHandler);

		/// <summary>
		/// Requests the product entries by product shop entryId.
		/// </summary>
		/// <param name="productShopEntryId">Product shop entryId.</param>
		/// <param name="tagId">Tag identifier.</param>
		/// <param name="onProductEntryResponseHandler">On product entry response handler.</param>
		void RequestProductEntries(List<string> productShopEntryId, string tagId, ProductEntryResponseHandler onProductEntryResponseHandler);

		/// <summary>
		/// Requests the product entries by tags
		/// </summary>
		/// <param name="tags">Product tags.</param>
		/// <param name="onProductEntryResponseHandler">On product entry response handler.</param>
		void RequestProductEntriesByTags(List<string> tags, ProductEntryResponseHandler onProductEntryResponseHandler);

		/// <summary>
		/// Cache product entries for an external promise-based operation.. 
		/// </summary>
		/// <param name="productEntryIds">Product entry ids.</param>
		/// <param name="tagId">Tag identifier.</param>
		void CacheProductEntries (List<string> productEntryIds, string tagId = null);

		/// <summary>
		/// Gets a cached ProductEntryVO object for a given productEntryId. If it doesn't exist, null is returned.
		/// </summary>
		ProductEntryVO GetCachedProduct(string productShopEntryId);
	}
}
