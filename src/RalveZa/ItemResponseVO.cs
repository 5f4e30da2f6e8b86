using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// The server's reply to the inventory item calls: the items asked for, made or changed.
    /// </summary>
    public class ItemResponseVO : NetworkResponseVO
    {
        public List<ItemVO> items;
    }
}
