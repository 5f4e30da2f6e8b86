/*
 * Builds a tile's terrain from its catalogue entry and writes its saved state, holding the tile
 * position and owner index.
 */
namespace RalveZa
{
	/// <summary>
	/// The terrain of one tile, from its catalogue entry.
	/// </summary>
	public class TerrainModel : GamePieceModel
	{
		public string type;
		public string destroyedTileId;

		public TerrainModel(TerrainVO vo)
		{
			id = vo.id;
			type = vo.type;
			destroyedTileId = vo.destroyed_tile_id;
		}

		public virtual TerrainStateVO ToStateVO(int ownerIndex)
		{
			TerrainStateVO vo = new TerrainStateVO();
			vo.uid = uid;
			vo.id = id;
			// Reads currentTile, so the terrain must stand on a tile first.
			vo.x = currentTile.position.x;
			vo.y = currentTile.position.y;
			vo.owner = ownerIndex;
			return vo;
		}

		public override string ToString()
		{
			return id;
		}
	}
}
