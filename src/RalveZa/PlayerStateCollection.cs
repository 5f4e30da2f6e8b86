/*
 * Keeps the match's player states keyed by id in turn order and tracks whose turn it is by index,
 * advancing with wraparound.
 */
using UnityEngine;

namespace RalveZa
{
	public class PlayerStateCollection : System.Collections.ObjectModel.KeyedCollection<string, PlayerStateModel>
	{
		public PlayerStateCollection() 
		{
			Init (0);
		}

		public int currentPlayerStateIndex { get; private set; }

		public PlayerStateModel currentPlayerState
		{
			get
			{
				// Null when the index is past the end, such as before any state is added.
				return (currentPlayerStateIndex < Items.Count) ? this[currentPlayerStateIndex] : null;
			}
		}

		public void Init(int initPlayerIndex)
		{
			this.Clear ();
			currentPlayerStateIndex = initPlayerIndex;
		}

		protected override string GetKeyForItem(PlayerStateModel item)
		{
			return item.id;
		}

		public PlayerStateModel GetPlayerState(string id)
		{
			if (!Contains (id))
			{
				BattleCoreLogger.Error ("Could not find player state with id '" + id + "'");
				return null;
			}
			
			return this [id];
		}

		public PlayerStateModel GetPlayerState (int index)
		{
			return this [index];
		}

		public PlayerStateModel NextPlayerState (bool incrementIndex)
		{
			// Wraps to 0 after the last state: with two states, index 1 goes to 0; passing false
			// only peeks.
			int nextIndex = HasNext () ? currentPlayerStateIndex + 1 : 0;
			if (incrementIndex)
			{
				currentPlayerStateIndex = nextIndex;
			}
			return this [nextIndex];
		}

		public bool HasNext () 
		{
			return (currentPlayerStateIndex < Count - 1) ? true : false; 
		}

		public PlayerStateModel GetOpponent(PlayerStateModel player)
		{
			// Only the first two states are checked, so a collection with fewer than two throws
			// ArgumentOutOfRangeException; an unknown or null player is logged and gives null.
			if (this [0] == player)
			{
				return this [1];
			}
			else if (this [1] == player)
			{
				return this [0];
			}

			if (player == null) 
			{
				BattleCoreLogger.Error("Player parameter is null");
			} 
			else 
			{
				BattleCoreLogger.Error("Player '" + player.id + "' does not exist in this collection."); 
			}

			return null;
		}		
	}
}
