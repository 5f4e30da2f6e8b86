/*
 * Supplies mission objective records parsed and keyed from a single manifest.
 */
namespace RalveZa
{
	public class MissionObjectiveDataProvider : MatchDataProvider<MissionObjectiveVO>, IMissionObjectiveDataProvider
	{
		protected override string GetDataId()
		{
			return "objective";
		}

		protected override DataLoadMethod GetDataLoadMethod()
		{
			return DataLoadMethod.SingleManifest;
		}
	}
}
