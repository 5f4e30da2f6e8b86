namespace RalveZa
{
    /// <summary>
    /// Activates the inventory item item_id.
    /// </summary>
    public class ActivateItemRequestVO : NetworkRequestVO<ItemResponseVO>
    {
        public string item_id;

        public ActivateItemRequestVO(string itemId)
            : base("item/activate")
        {
            item_id = itemId;
        }
    }
}
