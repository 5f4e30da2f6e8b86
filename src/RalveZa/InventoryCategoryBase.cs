/*
 * Each category instance adds itself to a shared static list that the inventory service scans to
 * route items by tag id.
 */
using System.Collections.Generic;

namespace RalveZa
{
    public class InventoryCategoryBase
    {
        public string id { get; protected set; }
        /// <summary>
        /// When true, each cached add clears the category first, so it keeps just the latest item.
        /// </summary>
        public bool replacesCache { get; protected set; }

        public InventoryCategoryBase(string id)
        {
            if (InventoryCategory.inventoryCategories == null)
            {
                InventoryCategory.inventoryCategories = new List<InventoryCategoryBase>();
            }

            this.id = id;
            replacesCache = false;
            InventoryCategory.inventoryCategories.Add(this);
        }

        public InventoryCategoryBase(string id, bool replaceCache) : this(id)
        {
            replacesCache = replaceCache;
        }
    }
}
