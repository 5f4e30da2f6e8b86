namespace RalveZa
{
    /// <summary>
    /// A quantity of a catalog product, as an entry grants or a reward gives.
    /// </summary>
    public class ProductRecordVO
    {
        public string id;
        public int quantity;
    }
}
