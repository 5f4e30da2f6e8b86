namespace RalveZa
{
	/// <summary>
	/// The unit spawned where a kill happened, and the loot it collected there.
	/// </summary>
	public class SpawnOnKillComponentResult : ComponentResult
	{
		public int tileUid;
		public UnitModel spawnedUnit;
		public LootComponentResult lootResult;

		override public ComponentType componentType { get { return ComponentType.SPAWN_ON_KILL; } }
	}
}
