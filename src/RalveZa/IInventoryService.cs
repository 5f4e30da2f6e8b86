using strange.extensions.promise.impl;
using System.Collections.Generic;

namespace RalveZa
{
	/// <summary>
	/// Supplies one inventory category; forceRefresh asks it to bypass whatever it already holds
	/// and query again.
	/// </summary>
	public interface IInventoryDataProvider
	{
		/// <summary>
		/// Results are delivered asynchronously, not returned, so callers must wait on the service
		/// rather than read the provider directly.
		/// </summary>
		void RequestItems (bool forceRefresh);
		/// <summary>
		/// The category this provider answers for; the service keys providers by this value.
		/// </summary>
		InventoryCategoryBase inventoryCategory { get ; }
	}

	/// <summary>
	/// Raised with the item id when an item joins the owned collection.
	/// </summary>
	public delegate void InventoryAddedToCollection (string itemId);

	/// <summary>
	/// Owns the item cache built from per-category providers; the Get* lookups read that cache and
	/// only see what has been requested or added.
	/// </summary>
	public interface IInventoryService
	{
	    /// <summary>
	    /// Re-initialises the service; cached items from before the call should not be relied on
	    /// afterwards.
	    /// </summary>
	    void ReInit();

        /// <summary>
        /// Registers the inventory provider per category. Providers perform inventory queries over the network.
        /// </summary>
        /// <param name="category">Category.</param>
        /// <param name="dataProvider">Data provider.</param>
        void RegisterInventoryProvider (InventoryCategoryBase category, IInventoryDataProvider dataProvider);

        /// <summary>
        /// Requests the inventory items using a request object
        /// </summary>
        /// <returns>A promise for list of items owned by the user.</returns>
        /// <param name="categoryType">Category type.</param>
        Promise<List<ItemVO>> RequestInventoryItems( InventoryCategoryBase categoryType );

        /// <summary>
        /// Retrieves the inventory items using a config
        /// </summary>
        /// <returns>The inventory items.</returns>
        /// <param name="itemRequest">Item request.</param>
        Promise<List<ItemVO>> RequestInventoryItems(GetItemRequestVO itemRequest);

		/// <summary>
		/// Requests the inventory of the given category to the backend.
		/// Information requested will be stored in the backend behaviors.
		/// </summary>
		/// <param name="requestType">Requested category.</param>
		/// <param name="onItemsRetrievedHandler">Function to be called when success.</param>
		/// <param name="forceRefresh">Reload from server.</param>
		void RequestInventory( InventoryCategoryBase requestType, InventoryService.InventoryRetrievedHandler onItemsRetrievedHandler, bool forceRefresh = false);

        /// <summary>
        /// Removes the item (including ItemVO) from the inventory, used to remove boosters.
        /// </summary>
        /// <param name="itemIds">Item ids.</param>
        void RemoveInventoryItemsById(List<string> itemIds);

		/// <summary>
		/// Gets the owned unit identifiers.
		/// </summary>
		/// <returns>The owned unit identifiers.</returns>
		List<string> GetOwnedUnitIds();

        /// <summary>
        /// Gets all unit Senso data.
        /// </summary>
        /// <returns>The all unit senso data.</returns>
        List<string> GetAllUnitSensoData();

        /// <summary>
        /// Gets the owned unit senso data.
        /// </summary>
        /// <returns>The owned unit senso data.</returns>
        List<string> GetOwnedUnitSensoData();

		/// <summary>
		/// Gets the owned all unit types identifiers.
		/// </summary>
		/// <returns>The owned unit type identifiers.</returns>
		List<string> GetOwnedAllUnitTypesData();

        /// <summary>
        /// Returns a list of all unit skin type Ids owned
        /// </summary>
        List<string> GetOwnedAllUnitTypesSkinIds();

        /// <summary>
        /// Adds the item to cache.
        /// </summary>
        /// <param name="item">Item.</param>
        void AddItemToCache(ItemVO item);

        /// <summary>
        /// Add items to the cache
        /// </summary>
        /// <param name="items">The items to add to the cache.</param>
        void AddItemsToCache(List<ItemVO> items);

		/// <summary>
		/// Gets the item by item identifier.
		/// </summary>
		/// <returns>The item by item identifier.</returns>
		/// <param name="searchItemId">Search item identifier.</param>
		ItemVO GetItemByItemId( string searchItemId );

		/// <summary>
		/// Gets the items by template identifier.
		/// </summary>
		/// <returns>The items by template identifier.</returns>
		/// <param name="templateId">Template identifier.</param>
		List<ItemVO> GetItemsByTemplateId( string templateId );

		/// <summary>
		/// Gets the item from the inventory by tag identifier.
		/// </summary>
		/// <returns>The item by tag identifier.</returns>
		/// <param name="tagIds">Tag identifiers.</param>
		ItemVO GetItemByTagId( params string[] tagIds );

		/// <summary>
		/// Gets the items from the inventory by tag identifier. Assumes that more than one item is loaded in the inventory that match the tag.
		/// </summary>
		/// <returns>The item by tag identifier.</returns>
		/// <param name="tagId">Tag identifier.</param>
		List<ItemVO> GetItemsByTagId( params string[] tagId );

		/// <summary>
		/// Gets a Boolean value that if the player has finished the FTUE process.
		/// </summary>
		bool isFtueComplete { get; }

        /// <summary>
        /// Returns true if a keycard with this ID exists.
        /// NOTE: function for debug purposes.
        /// </summary>
        /// <returns><c>true</c>, if keycard exists, <c>false</c> otherwise.</returns>
        /// <param name="keycardId">Keycard identifier.</param>
        bool KeycardExists(string keycardId);

        /// <summary>
        /// Gets the keycard data.
        /// </summary>
        /// <returns><c>true</c>, if keycard data was found, <c>false</c> otherwise.</returns>
        /// <param name="keycardId">The keycard identifier.</param>
        /// <param name="data">Data.</param>
        bool GetKeycardData(string keycardId, out string data);

        /// <summary>
        /// Adds a keycard to the collection
        /// NOTE: function for debug purposes. Dont use this for gameplay.
        /// </summary>
        /// <returns>The keycard.</returns>
        /// <param name="keycardId">Keycard identifier.</param>
        Promise<bool> AddKeycard(string keycardId, bool isAsync = false, bool createLocalKeycard = false, string data = "");

        /// <summary>
        ///  Consolidates a list of ItemVO objects to prevent duplicate entries for ItemVO shopEntryId.
        /// </summary>
        /// <returns>The items to avoid doubles.</returns>
        /// <param name="inputList">Input list.</param>
        List<ItemVO> ConsolidateItemsToAvoidDoubles(List<ItemVO> inputList);
	}
}
