namespace RalveZa
{
	/// <summary>
	/// Terrain catalogue.
	/// </summary>
	public interface ITerrainDataProvider : IMatchDataProvider<TerrainVO>
	{
	}
}
