/*
 * Builds TerrainModels from a TerrainStateVO or from a building name and x, y, optionally with a
 * given uid.
 */
namespace RalveZa
{
	public interface ITerrainModelFactory : IGamePieceModelFactory<TerrainModel>
	{
		TerrainModel CreateTerrainModel(TerrainStateVO terrainState);
		TerrainModel CreateTerrainModel(string buildingName, int x, int y);
		TerrainModel CreateTerrainModel(string buildingName, int x, int y, int modelUid);
	}
}
