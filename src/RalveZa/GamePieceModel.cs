using System;

namespace RalveZa
{
	/// <summary>
	/// Anything placed on the board: a unit, terrain, a building or loot. The team follows the
	/// owner, and a piece with no owner is neutral.
	/// </summary>
	[Serializable]
	public class GamePieceModel
	{
		public int uid;
		public string id;

		[NonSerialized]
		public TileModel currentTile;

		[NonSerialized]
		public PlayerStateModel owner;

		public PlayerTeam team
		{
			get { return owner != null ? owner.team : PlayerTeam.Neutral; }
		}
	}
}
