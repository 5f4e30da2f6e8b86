/*
 * Lets the inventory service tell a provider to reload its items.
 */
namespace RalveZa
{
    public interface IInventoryDataProvider
    {
        void RequestItems(bool forceRefresh = true);
    }
}
