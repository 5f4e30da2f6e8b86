/*
 * Supplies terrain records parsed and keyed from a single manifest.
 */
namespace RalveZa
{
	public class TerrainDataProvider : MatchDataProvider<TerrainVO>, ITerrainDataProvider
	{
		protected override string GetDataId()
		{
			return "terrain";
		}

		protected override DataLoadMethod GetDataLoadMethod()
		{
			return DataLoadMethod.SingleManifest;
		}
	}
}
