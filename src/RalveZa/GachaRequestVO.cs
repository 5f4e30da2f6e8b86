namespace RalveZa
{
    /// <summary>
    /// Opens the gacha crate held as the inventory item item_id.
    /// </summary>
    public class GachaRequestVO : NetworkRequestVO<GachaResponseVO>
    {
        public string item_id;

        public GachaRequestVO(string itemId)
            : base("gacha/open")
        {
            item_id = itemId;
        }
    }
}
