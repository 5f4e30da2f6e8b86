namespace RalveZa
{
	/// <summary>
	/// Loot catalogue entry: the funds and heal it gives when collected, and how it is shown.
	/// </summary>
	public class LootVO : IIdentifiable
	{
		public string id { get; set; }

		public int funds;

		public int heal;

		public int loot_hp;

		public string asset_linkage;

		public bool use_indicator;
	}
}
