namespace RalveZa
{
	/// <summary>
	/// Loot catalogue.
	/// </summary>
	public interface ILootDataProvider : IMatchDataProvider<LootVO>
	{
	}
}
