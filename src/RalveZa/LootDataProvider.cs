/*
 * Supplies loot records parsed and keyed from a single manifest.
 */
namespace RalveZa
{
	public class LootDataProvider : MatchDataProvider<LootVO>, ILootDataProvider
	{
		protected override string GetDataId()
		{
			return "loot";
		}

		protected override DataLoadMethod GetDataLoadMethod()
		{
			return DataLoadMethod.SingleManifest;
		}
	}
}
