/*
 * Keeps players keyed by id in insertion order; an unknown id throws KeyNotFoundException.
 * GetOpponent returns the next player, wrapping around: with two players, index 0 gives 1 and
 * index 1 gives 0.
 */
namespace RalveZa
{
	public class PlayerCollection : System.Collections.ObjectModel.KeyedCollection<string, PlayerModel>
	{
		public PlayerCollection() {}

		protected override string GetKeyForItem(PlayerModel item)
		{
			return item.id;
		}

		public PlayerModel GetPlayer(string playerId)
		{
			return this [playerId];
		}

		public PlayerModel GetPlayer(int index)
		{
			return this [index];
		}

		public int GetPlayerIndex(string id)

		{
			return IndexOf(GetPlayer(id));
		}

		public PlayerModel GetOpponent(string playerId)
		{
			return this [(IndexOf(GetPlayer (playerId)) + 1) % Count];
		}

		public PlayerModel GetOpponent(PlayerModel player)
		{
			return this [(IndexOf(this [player.id]) + 1) % Count];
		}
	}
}
