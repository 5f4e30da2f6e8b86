using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Shop entries asked for, from the given version of the product catalog.
    /// </summary>
    public class GetProductEntryResponseVO : NetworkResponseVO
    {
        public List<ProductEntryVO> items;
        public string product_catalog_version;
    }
}
