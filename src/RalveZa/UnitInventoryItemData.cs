namespace RalveZa
{
    /// <summary>
    /// A unit skin as the inventory sees it: the shop entry that sells it, and the item when the
    /// player owns it (null otherwise).
    /// </summary>
    public class UnitInventoryItemData
    {
        public ProductEntryVO productEntryVO;
        public ItemVO itemVO;
    }
}
