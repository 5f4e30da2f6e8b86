/*
 * Supplies match settings records, deserializing one record from each manifest file under the
 * match-settings path.
 */
namespace RalveZa
{
	public class MatchSettingsDataProvider : MatchDataProvider<MatchSettingsVO>, IMatchSettingsDataProvider
	{
		protected override string GetDataId()
		{
			return "/match-settings/*";
		}

		protected override DataLoadMethod GetDataLoadMethod()
		{
			return DataLoadMethod.OneItemPerManifest;
		}
	}
}
