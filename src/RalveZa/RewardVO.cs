/*
 * A reward entry id together with an integer weight.
 */
namespace RalveZa
{
	public class RewardVO
	{
		public RewardVO(){}
		public string reward_entry_id;
		public int weight;
	}
}
