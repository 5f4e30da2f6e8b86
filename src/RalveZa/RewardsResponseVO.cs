/*
 * Data record of an item id, a type string and an integer quantity.
 */
namespace RalveZa
{
	public class RewardsResponseVO
	{
		public string item_id;

		public string type;

		public int quantity;
	}
}
