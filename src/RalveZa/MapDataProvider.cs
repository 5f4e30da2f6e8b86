/*
 * Supplies map records, one deserialized record per manifest file matching the map path pattern.
 */
namespace RalveZa
{
	public class MapDataProvider : MatchDataProvider<MapVO>, IMapDataProvider
	{
		protected override string GetDataId()
		{
			return "/map/*";
		}

		protected override DataLoadMethod GetDataLoadMethod()
		{
			return DataLoadMethod.OneItemPerManifest;
		}
	}
}
