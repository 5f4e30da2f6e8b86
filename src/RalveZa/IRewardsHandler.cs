/*
 * Defines a handler that receives a reward as an item id and a quantity.
 */
namespace RalveZa
{
	public interface IRewardsHandler
	{
        void HandleRewards(string itemId, long itemQuantity);
	}
}
