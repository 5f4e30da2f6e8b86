namespace RalveZa
{
    /// <summary>
    /// Re-enables a purchase view once a purchase completes.
    /// </summary>
    public interface IPurchasableHandler
    {
        /// <summary>
        /// Re-enables the purchase view.
        /// </summary>
        void ReenablePurchaseView();
    }
}
